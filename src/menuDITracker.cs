using UnityEngine;

/// <summary>
/// Remembers the last menu item selected with the controller, so that Cancel can select it again.
/// </summary>
public class menuDITracker : MonoBehaviour {
	public GameObject menuSelection;
	
	void Update () {
		if (UICamera.selectedObject != null && UICamera.currentScheme == UICamera.ControlScheme.Controller){
			menuSelection = UICamera.selectedObject;
		}
	}
}
