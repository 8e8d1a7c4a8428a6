/*
 * Holds, persists and applies the player's options. Start loads settings.txt from the persistent
 * data path. If that file is absent, it builds settings from the defaults and the current screen,
 * then saves them. Both paths set controller use from whether a gamepad is present and push that
 * choice to the UI camera. Options callbacks edit currentSettings and set dirty, which shows the
 * apply button. The controller choice waits in tmpControllerSetting until applySettings copies it
 * in, saves and makes the settings live. Update drops controller mode when no pad remains.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Serialization;

/// <summary>
/// Written to and read from settings.txt as JSON by saveSettings and loadSettings.
/// </summary>
[Serializable]
public class gameSettings{
	public Vector2 resolution;
	public bool fullscreen;
	public bool bloom;
	public bool AAPE;
	public bool tiltBlur;
	public bool minimap;
	public bool questLog;
	public bool useController;
	public float volume;
}

public class SparkleSettingsManager : MonoBehaviour {
	public static SparkleSettingsManager instance;

	public gameSettings defaultSettings;
	public gameSettings currentSettings;
	
	/// <summary>
	/// True while there are unapplied edits; checkApplyButton shows the apply button only in that
	/// state.
	/// </summary>
	private bool dirty = false;
	private float autoHideMouseCounter = 10.0f;
	
	private GameObject applyButton;
	private Vector2 mouseOldPosition = new Vector2(0,0);
	
	private bool autoHideMouse = false;
	/// <summary>
	/// Pending controller choice from the options toggle; it reaches currentSettings only in
	/// applySettings.
	/// </summary>
	private bool tmpControllerSetting;
	
	void Start () {
		instance = this;
		
		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);
		// GetFiles with an exact name as its pattern returns one match or none.
		if (dir.GetFiles("settings.txt").Length > 0){
			if (Debugger.AllowDebug){ Debug.Log("Loading game settings."); }
			loadSettings();
		}
		else{
			if (Debugger.AllowDebug){ Debug.Log("No settings file found. Initializing default settings."); }
			initializeSettings();
		}
	}
	void Update () {
		// Unplugging the pad in controller mode switches straight back to mouse input, without
		// waiting for apply.
		if (currentSettings.useController){
			if (!IsGamePadConnected()){
				currentSettings.useController = false;
				tmpControllerSetting = false;
				setupControllerInput();
			}
		}
	}
	
	public void initializeSettings(){
		// gameSettings is a class, so this shares the object: the edits below also change
		// defaultSettings.
		currentSettings = defaultSettings;
		currentSettings.resolution = new Vector2(Screen.width, Screen.height);
		currentSettings.fullscreen = Screen.fullScreen;
		saveSettings();
		
		tmpControllerSetting = currentSettings.useController;
		checkControllers();
		setupControllerInput();
	}
	private void checkControllers(){
	   	bool gpConnected = IsGamePadConnected();
		currentSettings.useController = gpConnected;
		tmpControllerSetting = gpConnected;
	}

  	public bool IsGamePadConnected(){
		bool isConnected = false;
		// Unity keeps an empty name in the list for a pad that has been unplugged.
		foreach(string joystickName in Input.GetJoystickNames()){
			if (!string.IsNullOrEmpty(joystickName)){
				isConnected = true;
			}
		}
   		return isConnected;
	}
	
	private void setupControllerInput(){
		if (UICamera.eventHandler != null){
			UICamera.eventHandler.useController = currentSettings.useController;
			// Mouse input is always the opposite of controller input.
			UICamera.eventHandler.useMouse = !currentSettings.useController;
		}
	}
	
	public void saveSettings(){
		File.WriteAllText(Application.persistentDataPath + "/settings.txt", UnitySerializer.JSONSerialize(currentSettings));
	}
	public void loadSettings(){
		gameSettings g = new gameSettings();
		UnitySerializer.JSONDeserializeInto(File.ReadAllText(Application.persistentDataPath + "/settings.txt"), g);
		currentSettings = g;
		// Fullscreen is taken from the actual screen state, not from the saved file.
		currentSettings.fullscreen = Screen.fullScreen;
		tmpControllerSetting = currentSettings.useController;
		checkControllers();
		setupControllerInput();
	}
	
	public void applySettings(int i){
		currentSettings.useController = tmpControllerSetting;
		saveSettings();
		makeSettingsLive();
		dirty = false;
		checkApplyButton();
		if (SparkleSettingsManager.instance.currentSettings.useController){
		 	// In controller mode, the UI switches to controller navigation and selects the options
		 	// button.
		 	UICamera.currentScheme = UICamera.ControlScheme.Controller;
		 	UICamera.selectedObject = GameObject.Find("Button - Options_n");
		}
	}
	
	public void volumeChanged(float v){
		currentSettings.volume = v;
		dirty = true;
		checkApplyButton();
		soundPlayer.instance.adjustingVolume(v);
	}
	public void toggleChanged(string s, bool v){
		if (s == "option_bloom"){
			currentSettings.bloom = v;
		}
		if (s == "option_AAPE"){
			currentSettings.AAPE = v;
		}
		if (s == "option_fullscreen"){
			currentSettings.fullscreen = v;
		}
		if (s == "option_blur"){
			currentSettings.tiltBlur = v;
		}
		if (s == "option_minimap"){
			currentSettings.minimap = v;
		}
		if (s == "option_questlog"){
			currentSettings.questLog = v;
		}
		if (s == "option_controller"){
			if (v){
				// Turning the controller on sticks only when a pad is connected; otherwise the
				// pending value stays false.
				tmpControllerSetting = IsGamePadConnected();
			}
			else{
				tmpControllerSetting = false;
			}
		} 
		dirty = true;
		checkApplyButton();
	}
	public void resolutionChanged(string s){
		// For example, "1280x720" splits on 'x' into "1280" and "720"; text without an 'x' or with
		// non-digits makes the indexing or int.Parse throw.
		string [] resArray = s.Split("x"[0]);
		currentSettings.resolution.x = int.Parse(resArray[0]);
		currentSettings.resolution.y = int.Parse(resArray[1]);
		dirty = true;
		checkApplyButton();
	}
	
	public void makeSettingsLive(){
		GameObject tmpParent = GameObject.Find("Panel - GUI");
		if (tmpParent){
			// GetComponentsInChildren also returns the root's own panel, which is why the name
			// check skips it.
			UIPanel[] allGUIPanels = tmpParent.GetComponentsInChildren<UIPanel>();
			foreach(UIPanel p in allGUIPanels){
				if (p.gameObject.name != "Panel - GUI"){
					// The questLog option shows or hides every child panel through its alpha.
					if (currentSettings.questLog){
						p.alpha = 1;
					}
					else{
						p.alpha = 0;
					}
				}
			}
		}
		setupControllerInput();
	}
	
	public void checkApplyButton(){
		// The reference is cached because GameObject.Find returns only active objects, and the
		// button is deactivated when nothing is dirty.
		if (!applyButton){
			applyButton = GameObject.Find("Button - ApplyOptions");
		}
		if (applyButton){
			if (dirty){
				applyButton.SetActive(true);
				if (!currentSettings.useController){
					// In mouse mode, the hover sprite starts invisible when the button appears.
					applyButton.transform.Find("HOVER").GetComponent<UISprite>().alpha = 0;
				}
			}
			else{
				applyButton.SetActive(false);
			}
		}
	}
}
