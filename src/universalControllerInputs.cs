/*
 * Lets a controller drive menus while controller use is on and the game is in menus: Accept sends
 * OnClick to the selected widget, and Cancel fades the listed panels out and the default panel in,
 * then reselects a widget.
 */
using UnityEngine;
using System.Collections.Generic;
using SparkleGame;

public class universalControllerInputs : MonoBehaviour {
	public AudioClip backSFX;

	public GameObject selectOnHide;

	public UIPanel defaultPanel;

	public menuDITracker tracker;

	public List<UIPanel> panelsToHide = new List<UIPanel>();

	/// <summary>
	/// Starts at 1, so input is ignored for the first second; each handled press sets it to 0.3
	/// seconds so that one press does not act over many frames.
	/// </summary>
	private float counter = 1f;

	// Update is called once per frame
	void Update () {
		if(SparkleSettingsManager.instance.currentSettings.useController && (SparkleGameManager.instance.isInMenus)){
			if(counter > 0){
				counter -= Time.deltaTime;
			}else{
				if(UICamera.selectedObject != null){
					if (InputManager.instance.GetInputValue("Accept") != 0) {
						UICamera.selectedObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
						counter = 0.3f;
					}
				}

				if (InputManager.instance.GetInputValue("Cancel") != 0) {
					foreach(UIPanel up in panelsToHide){
						StartCoroutine(Utilities.fadeOutWindow(up,3f));
					}

					if(defaultPanel){
						StartCoroutine(Utilities.fadeInWindow(defaultPanel,3f));
					}
					UICamera.currentScheme = UICamera.ControlScheme.Controller;

					// Selection falls back to selectOnHide when there is no tracker or the tracker
					// has no remembered selection.
					if(!tracker){
						UICamera.selectedObject = selectOnHide;
					}else{
						// If we have a tracker, we select correctly.
						if(tracker.menuSelection){
							UICamera.selectedObject = tracker.menuSelection;
						}else{
							UICamera.selectedObject = selectOnHide;
						}
					}

					counter = 0.3f;
				}
			}
		}
	}
}
