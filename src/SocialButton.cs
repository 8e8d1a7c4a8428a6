using UnityEngine;

/// <summary>
/// The menu's social button. It is hidden over some panels and during levels by making it
/// invisible and unclickable, never by deactivating it, so FindObjectOfType still finds it to
/// show it again.
/// </summary>
public class SocialButton : MonoBehaviour {
	/// <summary>
	/// The scene the game manager set up last.
	/// </summary>
	public static string SceneName;
	
	public void SetVisible(bool v){
		foreach(UIWidget w in GetComponentsInChildren<UIWidget>()){
			w.alpha = v ? 1f : 0f;
		}
		if (collider){
			collider.enabled = v;
		}
	}
}
