using UnityEngine;

/// <summary>
/// On-screen stick or touch pad behind InputManager's virtual joystick axes. A finger that
/// touches down inside the rect moves position, from -1 to 1 on each axis with y up, until it
/// lifts.
/// </summary>
public class fI_VirtualJoystick : MonoBehaviour
{
	public Texture2D touchPadBG;
	public Texture2D joyBG;
	public Texture2D joyStick_normal;
	public Texture2D joyStick_active;
	
	/// <summary>
	/// Offset of the finger from the rect's centre in half sizes of the rect: inside the unit
	/// circle for a joystick, inside [-1,1] on each axis for a touch pad; zero with no finger.
	/// </summary>
	public Vector2 position = Vector2.zero;
	
	private Rect touchRect;
	private bool isTouchpad;
	private int fingerID = -1;
	
	/// <summary>
	/// r is in screen pixels with top-left origin.
	/// </summary>
	public void initialize(Rect r, bool isTouchpad)
	{
		touchRect = r;
		this.isTouchpad = isTouchpad;
		fingerID = -1;
		position = Vector2.zero;
	}
	
	void Update()
	{
		bool fingerHeld = false;
		
		foreach(Touch touch in Input.touches)
		{
			// Touch positions have bottom-left origin; flipping y matches the top-left rect.
			Vector2 touchPos = touch.position;
			touchPos.y = Screen.height - touchPos.y;
			
			if(fingerID == -1 && touch.phase == TouchPhase.Began && touchRect.Contains(touchPos))
				fingerID = touch.fingerId;
			
			if(touch.fingerId == fingerID && touch.phase != TouchPhase.Ended)
			{
				fingerHeld = true;
				
				Vector2 offset = new Vector2(
					(touchPos.x - (touchRect.x + touchRect.width * 0.5f)) / (touchRect.width * 0.5f),
					((touchRect.y + touchRect.height * 0.5f) - touchPos.y) / (touchRect.height * 0.5f));
				
				if(isTouchpad)
				{
					offset.x = Mathf.Clamp(offset.x, -1f, 1f);
					offset.y = Mathf.Clamp(offset.y, -1f, 1f);
				}
				else if(offset.magnitude > 1f)
				{
					offset = offset.normalized;
				}
				
				position = offset;
			}
		}
		
		if(!fingerHeld)
		{
			fingerID = -1;
			position = Vector2.zero;
		}
	}
	
	void OnGUI()
	{
		if(isTouchpad)
		{
			if(touchPadBG != null)
				GUI.DrawTexture(touchRect, touchPadBG);
			return;
		}
		
		if(joyBG != null)
			GUI.DrawTexture(touchRect, joyBG);
		
		// The knob is half the size of the rect and sits where position points (GUI y runs down).
		Texture2D knob = joyStick_normal;
		if(fingerID != -1)
			knob = joyStick_active;
		
		if(knob != null)
		{
			Rect knobRect = new Rect(0, 0, touchRect.width * 0.5f, touchRect.height * 0.5f);
			knobRect.x = touchRect.x + touchRect.width * 0.5f * (1f + position.x) - knobRect.width * 0.5f;
			knobRect.y = touchRect.y + touchRect.height * 0.5f * (1f - position.y) - knobRect.height * 0.5f;
			GUI.DrawTexture(knobRect, knob);
		}
	}
}
