/*
 * Registers this object's UIPanel with the game manager on Start and removes it again on destroy;
 * if hideOnStart is set, the first Update starts a 3-second fade-out and passes useScale through
 * as a flag.
 */
using UnityEngine;

public class AddUIPanel : MonoBehaviour {
	public bool hideOnStart = false;
	private bool started = false;
	
	public bool useScale = false;
	
	void Start () {
		SparkleGameManager.instance.addPanel(gameObject.GetComponent<UIPanel>(), useScale);
	}
	void Update(){
		// started makes the fade check run once, on the first Update, which comes after Start has
		// registered the panel.
		if (!started){
			if (hideOnStart){
				if (!useScale){
					StartCoroutine(SparkleGame.Utilities.fadeOutWindow(gameObject.GetComponent<UIPanel>(), 3.0f));
				}
				else{
					StartCoroutine(SparkleGame.Utilities.fadeOutWindow(gameObject.GetComponent<UIPanel>(), 3.0f, true));
				}
			}
			started = true;
		}
	}
	void OnDestroy() {
		SparkleGameManager.instance.removePanel(gameObject.GetComponent<UIPanel>());
	}
}
