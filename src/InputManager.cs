/*
 * Polls keyboard, controller, mouse, touch, accelerometer and virtual-joystick sources every frame
 * and stores each configured input's value on its definition, for lookup by name. Awake indexes
 * the inspector list by name and, on macOS, remaps controller buttons and sets an axis prefix.
 * Start publishes the static instance and builds on-screen touch buttons and virtual joysticks.
 * Update writes every definition's _value, which the getters read through the dictionary. The
 * preset loaders and UpdateRuntimeInput replace both list and dictionary, then call RestartInputs
 * to rebuild the touch objects.
 */
using UnityEngine;
using System.Collections.Generic;

using Serialization;

[System.Serializable]
public class InputManager : MonoBehaviour
{
	/// <summary>
	/// Set in Start, not Awake, so any read made before this component's Start runs sees null or an
	/// earlier manager.
	/// </summary>
	public static InputManager instance;
	
	#region Vars

	/// <summary>
	/// Definitions that Start, Update and RestartInputs walk in order; they must be the same
	/// objects the dictionary holds.
	/// </summary>
	public List<inputDefinition> _inputs = new List<inputDefinition>();
	public List<inputPreset> _presets = new List<inputPreset>();
	
	/// <summary>
	/// Name-keyed view of _inputs used by every getter. Dictionary.Add throws on a duplicate
	/// _inputName wherever this is filled.
	/// </summary>
	private Dictionary<string, inputDefinition> _inputsDict = new Dictionary<string, inputDefinition>();
	
	
	/// <summary>
	/// Read once in Start; when true, the manager's object and its child GUI objects survive scene
	/// loads.
	/// </summary>
	public bool dontDestroyOnLoad = true;
	public bool debugInfo = true;
	
	/// <summary>
	/// Prepended to the four stick axis names in Update. It is MAC_ on macOS and empty elsewhere,
	/// and each resulting name must be defined in Unity's input settings, or GetAxis throws.
	/// </summary>
	private string platformPrefix = string.Empty;
	
	
	public UnityEngine.Texture2D regionTex;
	
	#region PC Keys
	/// <summary>
	/// Default button mapping that Awake replaces on macOS. Update compares definitions against
	/// these fields rather than against fixed key codes, so the remap applies to every controller
	/// definition.
	/// </summary>
	KeyCode controllerA = KeyCode.JoystickButton0;
	KeyCode controllerB = KeyCode.JoystickButton1;
	KeyCode controllerX = KeyCode.JoystickButton2;
	KeyCode controllerY = KeyCode.JoystickButton3;
	KeyCode controllerLB = KeyCode.JoystickButton4;
	KeyCode controllerLS = KeyCode.JoystickButton8;
	KeyCode controllerRB = KeyCode.JoystickButton5;
	KeyCode controllerRS = KeyCode.JoystickButton9;
	KeyCode controllerSelect = KeyCode.JoystickButton6;
	KeyCode controllerStart = KeyCode.JoystickButton7;
	#endregion
	
	#endregion
	
	public bool inspectorLook = false;
	
	#region RunTime
	void Awake()
	{
		// Runs before any Update, so controller button checks already use the macOS numbering on
		// the first frame.
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
		{
			platformPrefix = "MAC_";
			
			controllerA = KeyCode.JoystickButton16;
			controllerB = KeyCode.JoystickButton17;
			controllerX = KeyCode.JoystickButton18;
			controllerY = KeyCode.JoystickButton19;
			controllerLB = KeyCode.JoystickButton13;
			controllerLS = KeyCode.JoystickButton11;
			controllerRB = KeyCode.JoystickButton14;
			controllerRS = KeyCode.JoystickButton12;
			controllerSelect = KeyCode.JoystickButton10;
			controllerStart =  KeyCode.JoystickButton9;
		}
		
		foreach(inputDefinition definition in _inputs)
		{
			// Entries are keyed by _inputName. A duplicate name throws here and leaves the
			// remaining definitions unindexed.
			_inputsDict.Add(definition._inputName, definition);
		}
		
	}
	
	void Start ()
	{
		// Each manager overwrites this in its own Start. With dontDestroyOnLoad, a manager in a
		// later scene replaces the surviving one as instance.
		instance = this;
		
		if(dontDestroyOnLoad)
			DontDestroyOnLoad(this);
		
		//initialize gui objects and set variables for runtime input
		foreach(inputDefinition definition in _inputs)
		{
			if(definition._inputType == inputType._Button && definition._buttonType == buttonType._Touch)
			{
				// Children take their names from _inputName. RestartInputs later destroys every
				// child whose name differs from this object's.
				GameObject obj = new GameObject(definition._inputName + "_guiObject");
				obj.transform.parent = transform;
				obj.transform.localPosition = Vector3.zero;
				// Zero scale leaves the pixel inset alone to size the GUITexture.
				obj.transform.localScale = Vector3.zero;
				GUITexture guiTex = obj.AddComponent<GUITexture>();
				
				Rect usePixelOffset = new Rect(0,0,0,0);
				
				if(definition._touchType == touchType._Region)
				{
					// touchRegion gives a centre and a size as fractions of the screen, and x and
					// y become the top-left corner in pixels measured from the top. With a screen
					// 800 pixels tall, y 0.9 and height 0.1 give 720 - 40 = 680.
					usePixelOffset = new Rect(Screen.width * definition.touchRegion.x - Screen.width * definition.touchRegion.width * 0.5f,
											  Screen.height * definition.touchRegion.y - Screen.height * definition.touchRegion.height * 0.5f,
											  definition.touchRegion.width,
											  definition.touchRegion.height);
					
					// Overwrites the width and height just set with the pixel sizes the x and y
					// offsets above subtract half of. At 1000 px wide with x 0.5 and width 0.2, x
					// is 400 and width 200.
					usePixelOffset.width = Screen.width * definition.touchRegion.width;
					usePixelOffset.height = Screen.height * definition.touchRegion.height;
					
					// Uses the pixel width for both sides, so the button stays square on any
					// aspect ratio.
					if(definition.contraintProportions)
						usePixelOffset.height = usePixelOffset.width;
					
					// Overwrites any touchRect set by hand. Update hit-tests touches against this
					// top-origin rect.
					definition.touchRect = usePixelOffset;
				}
				
				// For touch types other than _Region, the stored touchRect is used unchanged.
				usePixelOffset = definition.touchRect;
				// Converts the top-origin rect to the bottom-origin pixelInset. With a screen 800
				// pixels tall, y 680 and height 80 give 40.
				usePixelOffset.y = Screen.height - usePixelOffset.y - usePixelOffset.height;
				
				guiTex.texture = definition.touchTexture;
				guiTex.pixelInset = usePixelOffset;
				
				// The highlight component is added only when a normal texture exists. It reads
				// this input's value on every OnGUI call.
				if(definition.touchTexture != null)
				{
					fI_TouchButton newTouchButton = obj.AddComponent<fI_TouchButton>();
					
					newTouchButton.normalTexture = definition.touchTexture;
					newTouchButton.hoverTexture = definition.touchTextureActive;
					newTouchButton.key = definition._inputName;
				}
			}
			else if((definition._inputType == inputType._Axis && definition._axisType == axisType._VirtualJoystickX) ||
					(definition._inputType == inputType._Axis && definition._axisType == axisType._VirtualJoystickY))
			{
				// virtualJoystickScript must be assigned for any type other than _None, because it
				// is dereferenced below.
				if(definition._virtualJoystickType != virtualJoystickType._None)
				{
					Rect usePixelOffset = new Rect(0,0,0,0);
					
					if(definition._touchType == touchType._Region)
					{
						if(definition._virtualJoystickType == virtualJoystickType._Joystick)
						{
							// Stores y as Screen.height minus the region's top edge, a
							// bottom-origin value, while the touch pad branch keeps the top-origin
							// value. With height 800, y 0.2 and height 0.2 give 800 - (160 - 80) =
							// 720.
							usePixelOffset = new Rect(Screen.width * definition.touchRegion.x - Screen.width * definition.touchRegion.width * 0.5f,
					      			  				  Screen.height - (Screen.height * definition.touchRegion.y - Screen.height * definition.touchRegion.height * 0.5f),
					      			  				  definition.touchRegion.width,
					      			  				  definition.touchRegion.height);
						}
						else if(definition._virtualJoystickType == virtualJoystickType._TouchPad)
						{
							usePixelOffset = new Rect(Screen.width * definition.touchRegion.x - Screen.width * definition.touchRegion.width * 0.5f,
							    			  		  Screen.height * definition.touchRegion.y - Screen.height * definition.touchRegion.height * 0.5f,
							    			  		  definition.touchRegion.width,
							    			  		  definition.touchRegion.height);
						}
						
						usePixelOffset.width = Screen.width * definition.touchRegion.width;
						usePixelOffset.height = Screen.height * definition.touchRegion.height;
						
						if(definition.contraintProportions)
							usePixelOffset.height = usePixelOffset.width;
						
						definition.touchRect = usePixelOffset;
					}
					
					// Textures are copied onto the script only when set, so the script keeps its
					// own textures for any left empty.
					bool isTouchpad = false;
					if(definition._virtualJoystickType == virtualJoystickType._TouchPad)
					{
						isTouchpad = true;
						
						if(definition.joystickBGTexture != null)
							definition.virtualJoystickScript.touchPadBG = definition.joystickBGTexture;
					}
					else
					{
						if(definition.joystickBGTexture != null)
							definition.virtualJoystickScript.joyBG = definition.joystickBGTexture;
						if(definition.joystickKnobTexture_normal != null)
							definition.virtualJoystickScript.joyStick_normal = definition.joystickKnobTexture_normal;
						if(definition.joystickKnobTexture_active != null)
							definition.virtualJoystickScript.joyStick_active = definition.joystickKnobTexture_active;
					}
					
					// Runs once for each definition. If an X and a Y definition share one script,
					// the later definition's rect and textures are the ones left in place.
					definition.virtualJoystickScript.initialize(definition.touchRect, isTouchpad);
				}
			}
		}
		
	}

	/// <summary>
	/// Left stick X as read in the latest Update, before the dead zone and sensitivity are applied.
	/// </summary>
	float rawLeftStickX;
	
	/// <summary>
	/// Recomputes every definition's _value each frame. Buttons get 0 or 1, and axes get a float
	/// after the dead zone and sensitivity. Other scripts may see this frame's or last frame's
	/// value, depending on script execution order.
	/// </summary>
	void Update ()
	{
		foreach(inputDefinition definition in _inputs)
		{
			#region Buttons
			if(definition._inputType == inputType._Button)
			{
				#region Keyboard
				if(definition._buttonType == buttonType._Keyboard)
				{
					// _OnDown and _OnUp give 1 only in the frame the key changes, and any other
					// frequency tracks whether the key is held. The primary and secondary keys are
					// alternatives.
					if(definition._buttonFrequency == buttonFrequency._OnDown)
					{
						if(Input.GetKeyDown(definition.primaryKeyCode) || Input.GetKeyDown(definition.secondaryKeyCode))
							definition._value = 1;
						else
							definition._value = 0;
					}
					else if(definition._buttonFrequency == buttonFrequency._OnUp)
					{
						if(Input.GetKeyUp(definition.primaryKeyCode) || Input.GetKeyUp(definition.secondaryKeyCode))
							definition._value = 1;
						else
							definition._value = 0;
					}
					else
					{
						if(Input.GetKey(definition.primaryKeyCode) || Input.GetKey(definition.secondaryKeyCode))
							definition._value = 1;
						else
							definition._value = 0;
					}
				}
				#endregion
				
				#region Controller
				else if(definition._buttonType == buttonType._Controller)
				{
					if(definition._buttonFrequency == buttonFrequency._OnDown)
					{
						// Only the button named by _controllerKey is tested. No match, or an enum
						// value outside this chain, gives 0.
						if(definition._controllerKey == controllerKey.A && Input.GetKeyDown(controllerA))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.B && Input.GetKeyDown(controllerB))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.LB && Input.GetKeyDown(controllerLB))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.LS && Input.GetKeyDown(controllerLS))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.RB && Input.GetKeyDown(controllerRB))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.RS && Input.GetKeyDown(controllerRS))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.Select && Input.GetKeyDown(controllerSelect))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.Start && Input.GetKeyDown(controllerStart))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.X && Input.GetKeyDown(controllerX))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.Y && Input.GetKeyDown(controllerY))
							definition._value = 1;
						else
							definition._value = 0;
					}
					else if(definition._buttonFrequency == buttonFrequency._OnUp)
					{
						if(definition._controllerKey == controllerKey.A && Input.GetKeyUp(controllerA))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.B && Input.GetKeyUp(controllerB))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.LB && Input.GetKeyUp(controllerLB))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.LS && Input.GetKeyUp(controllerLS))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.RB && Input.GetKeyUp(controllerRB))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.RS && Input.GetKeyUp(controllerRS))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.Select && Input.GetKeyUp(controllerSelect))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.Start && Input.GetKeyUp(controllerStart))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.X && Input.GetKeyUp(controllerX))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.Y && Input.GetKeyUp(controllerY))
							definition._value = 1;
						else
							definition._value = 0;
					}
					else
					{
						if(definition._controllerKey == controllerKey.A && Input.GetKey(controllerA))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.B && Input.GetKey(controllerB))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.LB && Input.GetKey(controllerLB))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.LS && Input.GetKey(controllerLS))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.RB && Input.GetKey(controllerRB))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.RS && Input.GetKey(controllerRS))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.Select && Input.GetKey(controllerSelect))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.Start && Input.GetKey(controllerStart))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.X && Input.GetKey(controllerX))
							definition._value = 1;
						else if(definition._controllerKey == controllerKey.Y && Input.GetKey(controllerY))
							definition._value = 1;
						else
							definition._value = 0;
					}
				}
				#endregion
				
				#region Mouse
				else if(definition._buttonType == buttonType._Mouse)
				{
					// Unity numbers mouse buttons 0 for left, 1 for right and 2 for middle. A
					// _mouseButton outside these three leaves _value as it was last set.
					if(definition._buttonFrequency == buttonFrequency._OnDown)
					{
						if(definition._mouseButton == mouseButtons.LMB)
						{
							if(Input.GetMouseButtonDown(0))
								definition._value = 1;
							else
								definition._value = 0;
						}
						else if(definition._mouseButton == mouseButtons.MMB)
						{
							if(Input.GetMouseButtonDown(2))
								definition._value = 1;
							else
								definition._value = 0;
						}
						else if(definition._mouseButton == mouseButtons.RMB)
						{
							if(Input.GetMouseButtonDown(1))
								definition._value = 1;
							else
								definition._value = 0;
						}
					}
					else if(definition._buttonFrequency == buttonFrequency._OnUp)
					{
						if(definition._mouseButton == mouseButtons.LMB)
						{
							if(Input.GetMouseButtonUp(0))
								definition._value = 1;
							else
								definition._value = 0;
						}
						else if(definition._mouseButton == mouseButtons.MMB)
						{
							if(Input.GetMouseButtonUp(2))
								definition._value = 1;
							else
								definition._value = 0;
						}
						else if(definition._mouseButton == mouseButtons.RMB)
						{
							if(Input.GetMouseButtonUp(1))
								definition._value = 1;
							else
								definition._value = 0;
						}
					}
					else
					{	
						if(definition._mouseButton == mouseButtons.LMB)
						{
							if(Input.GetMouseButton(0))
								definition._value = 1;
							else
								definition._value = 0;
						}
						else if(definition._mouseButton == mouseButtons.MMB)
						{
							if(Input.GetMouseButton(2))
								definition._value = 1;
							else
								definition._value = 0;
						}
						else if(definition._mouseButton == mouseButtons.RMB)
						{
							if(Input.GetMouseButton(1))
								definition._value = 1;
							else
								definition._value = 0;
						}
					}
				}
				#endregion
				
				#region Touch
				else if(definition._buttonType == buttonType._Touch)
				{
					// Touch positions have a bottom origin, so each one is flipped before it is
					// tested against the top-origin touchRect.
					if(Input.touchCount > 0)
					{
						// A touch that presses an OnDown or OnUp button ends the scan, so a later
						// touch elsewhere can't clear it.
						foreach(Touch touch in Input.touches)
						{
							// If no touch matches, the last touch examined sets 0.
							if(definition._buttonFrequency == buttonFrequency._OnDown)
							{
								Vector2 touchPos = touch.position;
								touchPos.y = Screen.height - touchPos.y;
								
								if(definition.touchRect.Contains(touchPos) && touch.phase == TouchPhase.Began)
								{
									definition._value = 1;
									break;
								}
								else
									definition._value = 0;
							}
							else if(definition._buttonFrequency == buttonFrequency._OnUp)
							{
								Vector2 touchPos = touch.position;
								touchPos.y = Screen.height - touchPos.y;
								
								if(definition.touchRect.Contains(touchPos) && touch.phase == TouchPhase.Ended)
								{
									definition._value = 1;
									break;
								}
								else
									definition._value = 0;
							}
							else
							{
								// Held mode keeps the finger that began the press in touchID. The
								// button stays at 1 while that finger remains on screen, even
								// after it slides out of touchRect.
								Vector2 touchPos = touch.position;
								touchPos.y = Screen.height - touchPos.y;
								// A press starts only from a touch that begins inside the rect
								// while the button is up. A finger dragged in from outside does
								// not start it.
								if(definition.touchRect.Contains(touchPos) && touch.phase == TouchPhase.Began && definition._value == 0)
								{
									definition.touchID = touch.fingerId;
									definition._value = 1;
								}
								else if(definition.touchRect.Contains(touchPos) && definition._value != 0)
								{
									definition._value = 1;
								}
								else if(!definition.touchRect.Contains(touchPos))
								{
									// Searches all current touches, not just this one, for the
									// remembered finger.
									bool touchExists = false;
									
									foreach(Touch t in Input.touches)
									{
										if(t.fingerId == definition.touchID)
											touchExists = true;
									}
									
									if(touchExists)
									{
										definition._value = 1;
									}
									else
									{
										definition.touchID = -1;
										definition._value = 0;
									}
								}
								else
								{
									// Reached for a touch inside the rect that did not just begin
									// while the button is up, which clears any remembered finger.
									definition.touchID = -1;
									definition._value = 0;
								}
								
								// Logs each touch's finger id every frame for held-mode touch
								// buttons.
								Debug.Log(touch.fingerId);
							}
						}
					}
					else
					{
						// With no touches at all, every touch button resets, including its
						// remembered finger.
						definition.touchID = -1;
						definition._value = 0;
					}
				}
				#endregion
				
			}
			#endregion
			
			
			#region Axis
			else if(definition._inputType == inputType._Axis)
			{
				#region PC Controller Axes
				// Only the stick axes carry platformPrefix. The D-pad, trigger, mouse and wheel
				// names are read unprefixed on every platform.
				if(definition._axisType == axisType._ControllerLeftJoystickX)
					definition._value = Input.GetAxis(platformPrefix + "ControllerLS_X");
				else if(definition._axisType == axisType._ControllerLeftJoystickY)
					definition._value = Input.GetAxis(platformPrefix + "ControllerLS_Y");
				
				else if(definition._axisType == axisType._ControllerRightJoystickX)
					definition._value = Input.GetAxis(platformPrefix + "ControllerRS_X");
				else if(definition._axisType == axisType._ControllerRightJoystickY)
					definition._value = Input.GetAxis(platformPrefix + "ControllerRS_Y");
				
				else if(definition._axisType == axisType._ControllerDPadX)
					definition._value = Input.GetAxis("ControllerDPad_X");
				else if(definition._axisType == axisType._ControllerDPadY)
					definition._value = Input.GetAxis("ControllerDPad_Y");
				
				else if(definition._axisType == axisType._ControllerTriggers)
					definition._value = Input.GetAxis("ControllerTriggers");
				#endregion
				
				#region Mouse Axes
				else if(definition._axisType == axisType._MouseX)
					definition._value = Input.GetAxis("Mouse_X");
				
				else if(definition._axisType == axisType._MouseY)
					definition._value = Input.GetAxis("Mouse_Y");
				#endregion
				
				#region Virtual Joystick Axes
				else if(definition._axisType == axisType._VirtualJoystickX)
					definition._value = definition.virtualJoystickScript.position.x;
				
				else if(definition._axisType == axisType._VirtualJoystickY)
					definition._value = definition.virtualJoystickScript.position.y;
				#endregion
				
				#region Accelerometer Axes
				else if(definition._axisType == axisType._GyroscopeX)
					definition._value = Input.acceleration.x;
				
				else if(definition._axisType == axisType._GyroscopeY)
					definition._value = Input.acceleration.y;
				
				else if(definition._axisType == axisType._GyroscopeZ)
					definition._value = Input.acceleration.z;
				#endregion
				
				#region Simulated Axes
				else if(definition._axisType == axisType._Key)
				{
					// The primary key drives the value toward +1 and the secondary toward -1. The
					// primary key wins when both are held.
					if(Input.GetKey(definition.primaryKeyCode))
					{
						// Ramps 3 per second, about a third of a second from 0 to 1.
						definition._keyValue += Time.deltaTime * 3f;
						if(definition._keyValue > 1)
							definition._keyValue = 1;
					}
					else if(Input.GetKey(definition.secondaryKeyCode))
					{
						definition._keyValue -= Time.deltaTime * 3f;
						if(definition._keyValue < -1)
							definition._keyValue = -1;
					}
					else
					{
						// Eases back toward 0 at a rate tied to frame time. At 60 fps, t is about
						// 0.167, so 1 falls to about 0.83 in one frame.
						definition._keyValue = Mathf.Lerp(definition._keyValue,0,Time.deltaTime*10f);
					}	
					// The ramp keeps its own value, so the dead zone and sensitivity below apply
					// to it afresh each frame.
					definition._value = definition._keyValue;
				}
				else if(definition._axisType == axisType._MouseWheel)
				{
					definition._value = Input.GetAxis("Wheel");	
				}
				#endregion
		
				#region Joystick Dead Zone
				if(definition._axisType == axisType._ControllerLeftJoystickX)
				rawLeftStickX = definition._value;
				
				// Applies to every axis type, including mouse, accelerometer and key axes. Values
				// strictly between -deadZone and deadZone become 0, and the rest pass through
				// unrescaled. With deadZone 0.2, 0.15 becomes 0 and 0.25 stays 0.25.
				if(definition._value < 0)
				{
					if(definition._value > -definition.deadZone)
						definition._value = 0;
				}
				else if(definition._value > 0)
				{
					if(definition._value < definition.deadZone)
						definition._value = 0;
				}
				#endregion
				
				// Scales after the dead zone, so 0.25 with sensitivity 2 gives 0.5. Button values
				// are not scaled.
				definition._value *= definition.sensitivity;	
			}
			#endregion
		}
	}
	#endregion
	
	#region Communication Functions
	/// <summary>
	/// Returns the live definition, so edits to it take effect in the next Update. An unknown key
	/// gives null.
	/// </summary>
	public inputDefinition GetInputObject(string key)
	{
		inputDefinition returnValue;
		
		if(_inputsDict.TryGetValue(key, out returnValue))
		{
			return returnValue;
		}
		
		return null;
	}

	/// <summary>
	/// flippedAxis negates only the returned value, and the stored _value keeps its sign. An
	/// unknown key gives 0, the same as an idle input.
	/// </summary>
	public float GetInputValue(string key)
	{
		inputDefinition definition;
		
		if(_inputsDict.TryGetValue(key, out definition))
		{
			if(!definition.flippedAxis)
				return definition._value;
			else
				return definition._value * (-1);	
		}
			
		return 0;
	}
	
	/// <summary>
	/// True only for a value of exactly 1, so an axis counts as pressed only at exactly 1 after the
	/// dead zone and sensitivity. flippedAxis is ignored here.
	/// </summary>
	public bool GetInput(string key)
	{
		inputDefinition definition;
		
		if(_inputsDict.TryGetValue(key, out definition))
		{
			if(definition._value == 1)
				return true;
			else 
				return false;
		}
		
		return false;
	}
	
	public void UpdateRuntimeInput(string key, inputDefinition input)
	{
		inputDefinition oldDefinition;
		
		// Stores the new definition under key, not under its own _inputName. The list slot is
		// reused so Update's order is kept. RestartInputs runs even when key is unknown.
		if(_inputsDict.TryGetValue(key, out oldDefinition))
		{
			_inputsDict.Remove(key);
			_inputsDict.Add(key, input);
			
			int index = _inputs.IndexOf(oldDefinition);
			if(index >= 0)
				_inputs[index] = input;
		}
		else
		{
			Debug.LogWarning("Can't overwrite inputDefinition: " + key + "; Reason: Can't find key in dictionary;" );
		}		
		
		RestartInputs();
	}
	
	
	
	// Save/Load runtime presets in PlayerPrefs
	public void SaveRuntimePreset(string name)
	{
		// Serializes the dictionary, not the list. After loading, Update's order follows the
		// deserialized dictionary's enumeration order.
		string jsonValue = UnitySerializer.JSONSerialize(_inputsDict);
		
		PlayerPrefs.SetString(name, jsonValue);
	}
	
	public void LoadRuntimePreset(string name)
	{
		if(!PlayerPrefs.HasKey(name))
		{
			Debug.Log("Can't load runtime preset: " + name + "; Reason: Can't find PP record with given name;" );
			return;
		}
		
		string jsonValue = PlayerPrefs.GetString(name);
		
		// Definitions are re-keyed by their own _inputName below, so one stored under a different
		// key comes back under its own name.
		Dictionary<string, inputDefinition> loadedPreset = UnitySerializer.JSONDeserialize<Dictionary<string, inputDefinition>>(jsonValue);
		
		// Clearing comes after deserializing, so an exception from deserializing leaves the
		// current inputs in place.
		_inputsDict.Clear();
		_inputs.Clear();
		
		foreach(string savedKey in loadedPreset.Keys)
		{
			_inputsDict.Add(loadedPreset[savedKey]._inputName, loadedPreset[savedKey]);
			_inputs.Add(loadedPreset[savedKey]);
		}
		
		RestartInputs();
	}
	
	
	public void LoadDefaultPreset(string name)
	{
		bool canLoad = false;
		
		// Takes the first preset whose presetName matches. Its definitions are added as the same
		// objects, so Update writes into the preset's own entries.
		foreach(inputPreset preset in _presets)
		{
			if(preset.presetName ==	name)
			{
				canLoad = true;
				
				_inputs.Clear();
				_inputsDict.Clear();
				
				foreach(inputDefinition definition in preset._savedInputs)
				{
					_inputs.Add(definition);	
				}
				
				break;
			}
		}
		
		if(!canLoad)
		{
			Debug.Log("Can't load default preset: " + name + "; Reason: Reason: Can't find key in dictionary;" );
			return;
		}
		
		foreach(inputDefinition def in _inputs)
		{
			// A duplicate _inputName in the preset throws here, after the list has already been
			// replaced.
			_inputsDict.Add(def._inputName, def);
		}
		
		RestartInputs();
		
		
	}
	
	/// <summary>
	/// Rebuilds the touch GUI from _inputs with the same steps as Start, recomputing region rects
	/// for the current screen size.
	/// </summary>
	public void RestartInputs()
	{
		// The result includes this object's own Transform, which the name check skips. Any child
		// sharing this object's name is skipped too. Destroy takes effect at the end of the frame,
		// so old and new GUI objects coexist until then.
		Transform[] childTransforms = this.gameObject.GetComponentsInChildren<Transform>();
		
		foreach(Transform trans in childTransforms)
		{
			if(trans.name != this.gameObject.name)
				Destroy(trans.gameObject);	
		}
		
		foreach(inputDefinition definition in _inputs)
		{
			if(definition._inputType == inputType._Button && definition._buttonType == buttonType._Touch)
			{
				GameObject obj = new GameObject(definition._inputName + "_guiObject");
				obj.transform.parent = transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.zero;
				GUITexture guiTex = obj.AddComponent<GUITexture>();
				
				Rect usePixelOffset = new Rect(0,0,0,0);
				
				if(definition._touchType == touchType._Region)
				{
					// Same top-origin region math as Start, so touchRect follows any change in
					// screen size.
					usePixelOffset = new Rect(Screen.width * definition.touchRegion.x - Screen.width * definition.touchRegion.width * 0.5f,
											  Screen.height * definition.touchRegion.y - Screen.height * definition.touchRegion.height * 0.5f,
											  definition.touchRegion.width,
											  definition.touchRegion.height);
					
					usePixelOffset.width = Screen.width * definition.touchRegion.width;
					usePixelOffset.height = Screen.height * definition.touchRegion.height;
					
					if(definition.contraintProportions)
						usePixelOffset.height = usePixelOffset.width;
					
					definition.touchRect = usePixelOffset;
				}
				
				usePixelOffset = definition.touchRect;
				usePixelOffset.y = Screen.height - usePixelOffset.y - usePixelOffset.height;
				
				
				guiTex.texture = definition.touchTexture;
				guiTex.pixelInset = usePixelOffset;
				
				if(definition.touchTexture != null)
				{
					fI_TouchButton newTouchButton = obj.AddComponent<fI_TouchButton>();
					
					newTouchButton.normalTexture = definition.touchTexture;
					newTouchButton.hoverTexture = definition.touchTextureActive;
					newTouchButton.key = definition._inputName;
				}
			}
			else if((definition._inputType == inputType._Axis && definition._axisType == axisType._VirtualJoystickX) ||
					(definition._inputType == inputType._Axis && definition._axisType == axisType._VirtualJoystickY))
			{
				if(definition._virtualJoystickType != virtualJoystickType._None)
				{
					Rect usePixelOffset = new Rect(0,0,0,0);
					
					if(definition._touchType == touchType._Region)
					{
						if(definition._virtualJoystickType == virtualJoystickType._Joystick)
						{
							// As in Start, the joystick variant stores a bottom-origin y while the
							// touch pad variant keeps the top-origin value.
							usePixelOffset = new Rect(Screen.width * definition.touchRegion.x - Screen.width * definition.touchRegion.width * 0.5f,
					      			  				  Screen.height - (Screen.height * definition.touchRegion.y - Screen.height * definition.touchRegion.height * 0.5f),
					      			  				  definition.touchRegion.width,
					      			  				  definition.touchRegion.height);
						}
						else if(definition._virtualJoystickType == virtualJoystickType._TouchPad)
						{
							usePixelOffset = new Rect(Screen.width * definition.touchRegion.x - Screen.width * definition.touchRegion.width * 0.5f,
							    			  		  Screen.height * definition.touchRegion.y - Screen.height * definition.touchRegion.height * 0.5f,
							    			  		  definition.touchRegion.width,
							    			  		  definition.touchRegion.height);
						}

				
						usePixelOffset.width = Screen.width * definition.touchRegion.width;
						usePixelOffset.height = Screen.height * definition.touchRegion.height;
						
						if(definition.contraintProportions)
							usePixelOffset.height = usePixelOffset.width;
						
						definition.touchRect = usePixelOffset;
					}
					
					bool isTouchpad = false;
					
					if(definition._virtualJoystickType == virtualJoystickType._TouchPad)
					{
						isTouchpad = true;
						
						if(definition.joystickBGTexture != null)
							definition.virtualJoystickScript.touchPadBG = definition.joystickBGTexture;
					}
					else
					{
						if(definition.joystickBGTexture != null)
							definition.virtualJoystickScript.joyBG = definition.joystickBGTexture;
						if(definition.joystickKnobTexture_normal != null)
							definition.virtualJoystickScript.joyStick_normal = definition.joystickKnobTexture_normal;
						if(definition.joystickKnobTexture_active != null)
							definition.virtualJoystickScript.joyStick_active = definition.joystickKnobTexture_active;
					}
					
					// Re-initializes the script with the rect computed for the current screen.
					definition.virtualJoystickScript.initialize(definition.touchRect, isTouchpad);
				}
			}
		}
	}
	#endregion
}
