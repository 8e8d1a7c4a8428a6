using UnityEngine;
using System.Collections;

/// <summary>
/// Draws a full-screen tint over the game; blinkScreen fades it in and out.
/// </summary>
public class screenFader : MonoBehaviour {
	public static screenFader instance;
	
	/// <summary>
	/// The colour drawn over the screen; nothing is drawn while its alpha is 0.
	/// </summary>
	public Color tint = new Color(0, 0, 0, 0);
	
	void Awake () {
		instance = this;
	}
	
	/// <summary>
	/// Raises the tint from nothing to the colour's alpha over fadeIn seconds (at once for 0), then
	/// lowers it to nothing over fadeOut seconds.
	/// </summary>
	public IEnumerator blinkScreen(Color color, float fadeIn, float fadeOut){
		tint = color;
		tint.a = 0;
		
		float t = 0;
		while (t < fadeIn){
			t += Time.deltaTime;
			tint.a = Mathf.Lerp(0, color.a, t / fadeIn);
			yield return null;
		}
		tint.a = color.a;
		
		t = 0;
		while (t < fadeOut){
			t += Time.deltaTime;
			tint.a = Mathf.Lerp(color.a, 0, t / fadeOut);
			yield return null;
		}
		tint.a = 0;
	}
	
	void OnGUI () {
		if (tint.a > 0){
			Color oldColor = GUI.color;
			GUI.color = tint;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
			GUI.color = oldColor;
		}
	}
}
