/*
 * Ends a text entry: onStringEntered restores the UI camera's controller and mouse flags set by
 * OnClick, reactivates the input manager if one exists, resets the time scale to 1 and, on
 * success, writes the text into uiInput.
 */
using UnityEngine;

public class InputNotification : MonoBehaviour {
	public string fieldName;
	public UIInput uiInput;
	
	private bool isInside = false;
	private bool saveUseController = false;
	private bool saveUseMouse = false;
	
	public void OnClick(){
		if (isInside){ return; } 

		saveUseController = true;
		saveUseMouse = true;
	}

	private void onStringEntered(bool success, string strValue){
		isInside = false;

		UICamera.eventHandler.useController = saveUseController;
		UICamera.eventHandler.useMouse = saveUseMouse;
		if (InputManager.instance != null){
			InputManager.instance.gameObject.SetActive(true);
		}
		Time.timeScale = 1;
		// A failed entry, or one with no linked input, leaves the field's value as it was.
		if (success && uiInput != null){
			uiInput.value = strValue;
		}
	}
}
