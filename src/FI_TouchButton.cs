/*
 * Draws a highlight texture over an input's touch button while InputManager reports a nonzero
 * value for its key. Start copies the button's pixel inset, grows it by 15 pixels on every side
 * and converts y for GUI drawing.
 */
using UnityEngine;


public class fI_TouchButton : MonoBehaviour
{
	[HideInInspector]
	public string key;
	[HideInInspector]
	public Texture2D normalTexture;
	[HideInInspector]
	public Texture2D hoverTexture;
	
	private GUITexture _texture;
	private Rect basicPixelInset;
	private Rect enlargedPixelInset;

	void Start()
	{
		_texture = gameObject.GetComponent<GUITexture>();
		
		basicPixelInset = _texture.pixelInset;
		enlargedPixelInset = basicPixelInset;
		
		enlargedPixelInset.width += 30;
		enlargedPixelInset.height += 30;
		
		enlargedPixelInset.x -= 15;
		enlargedPixelInset.y -= 15;
		
		// pixelInset measures y from the screen bottom and GUI.DrawTexture from the top. With
		// height 600, an inset at y 100 with height 100 grows to y 85 and height 130, so 600 - 85
		// - 130 gives 385.
		enlargedPixelInset.y = Screen.height - enlargedPixelInset.y - enlargedPixelInset.height;
	}
	
	void OnGUI()
	{
		if(InputManager.instance.GetInputValue(key) != 0)
			GUI.DrawTexture(enlargedPixelInset, hoverTexture);
	}
}
