using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour {
			
	public Transform target;
	public float distance = 5.0f;
	public float xSpeed = 120.0f;
	public float ySpeed = 120.0f;

	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;

	public float distanceMin = .5f;
	public float distanceMax = 15f;
	
	private Rigidbody rigidbody;
	
	float x = 0.0f;
	float y = 0.0f;
	
	float prevX = 0.0f;
	float prevY = 0.0f;

	float startX = 0.0f;
	float startY = 0.0f;

	bool isDragging;
	
	// Use this for initialization
	void Start () {
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		
		prevX = 0;
		prevY = 0;
		isDragging = false;

		// Make the rigid body not change rotation
		rigidbody = GetComponent<Rigidbody>();
		if (rigidbody != null) {
			rigidbody.freezeRotation = true;
		}

		// Starts at 80% of the zoom range, e.g. 0.5 + 14.5*0.8 = 12.1.
		distance = (distanceMax-distanceMin)*0.8f+distanceMin;
	}
	// ******************** Utils functions
	
	private void StartDragging() {
		prevX = Input.mousePosition.x;
		prevY = Input.mousePosition.y;

		startX = x;
		startY = y;

		isDragging = true;
	}

	private void Dragging() {
		// Drag is measured from where the drag began, and scaled by distance so the orbit feels
		// the same at any zoom.
		x = startX + (Input.mousePosition.x - prevX)*xSpeed*distance*0.005f;
		y = startY - (Input.mousePosition.y - prevY)*ySpeed*distance*0.005f;

		float degY = y;
		if (degY < -360)
			degY += 360;
		if (degY > 360)
			degY -= 360;

		// When the pitch hits a limit the drag origin is rebased, so moving back away from the
		// limit responds at once.
		if (degY > yMaxLimit || degY < yMinLimit) {
			y = ClampAngle(y, yMinLimit, yMaxLimit);

			startY = y;
			prevY = Input.mousePosition.y;
		}
	}
	// ******************** Utils functions	
	
	void LateUpdate () {
		if (target) {

			if(SZero_galleryManager.instance.viewMode){ // We support camera movement only when we are specifically in gallery's viewmode
				if(Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2)){// Left or rigth or middle buttons click			
					if (!isDragging) {
						StartDragging();
					}
					Dragging();
				} else if (isDragging) {
					isDragging = false;
				}
			}

			y = ClampAngle(y, yMinLimit, yMaxLimit);

			Quaternion rotation = Quaternion.Euler(y, x, 0);
			
			// Collision detection
			RaycastHit collision;
			// A hit between target and camera shortens distance, no closer than distanceMin, and
			// the change persists; distance is never restored afterwards.
			if (Physics.Linecast (target.position, transform.position, out collision)) {
				distance = Mathf.Max(distance - collision.distance, distanceMin);
			}

			Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
			Vector3 position = rotation * negDistance + target.position;
			
			transform.rotation = rotation;
			transform.position = position;
		}
	}
	
	/// <summary>
	/// Wraps a single turn only, e.g. 370 becomes 10, before clamping.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max) {
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;

		return Mathf.Clamp (angle, min, max);
	}
}
