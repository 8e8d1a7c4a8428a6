using UnityEngine;

/// <summary>
/// Viewport Camera versus Orthographic Camera:
///  + Viewport can have different aspect ratios than the screen
///  + Viewport can be anchored relative to another object
///  + Viewport can be linked to a different camera
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 worldTL = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 worldBR = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so the bottom-right point gives the lower edge. E.g. TL
			// (100,500) and BR (300,200) on 800x600 give x 0.125, y 0.33, w 0.25, h 0.5.
			Rect rect = new Rect(
				worldTL.x / Screen.width,
				worldBR.y / Screen.height,
				(worldBR.x - worldTL.x) / Screen.width,
				(worldTL.y - worldBR.y) / Screen.height);

			// Orthographic size follows the rect's share of screen height.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
