using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One input of the InputManager, read by name. _value holds what Update worked out this frame.
/// </summary>
[System.Serializable]
public class inputDefinition
{
	public string _inputName = string.Empty;
	public inputType _inputType;
	public buttonType _buttonType;
	public buttonFrequency _buttonFrequency;
	public controllerKey _controllerKey;
	public mouseButtons _mouseButton;
	public axisType _axisType;
	public touchType _touchType;
	public virtualJoystickType _virtualJoystickType;
	
	/// <summary>
	/// Either key presses a keyboard button; for a _Key axis the primary key drives the value up
	/// and the secondary key down.
	/// </summary>
	public KeyCode primaryKeyCode;
	public KeyCode secondaryKeyCode;
	
	/// <summary>
	/// touchRegion: centre and size as screen fractions, turned into touchRect at start.
	/// touchRect: screen pixels, top-left origin.
	/// </summary>
	public Rect touchRegion;
	public Rect touchRect;
	public bool contraintProportions;
	public Texture2D touchTexture;
	public Texture2D touchTextureActive;
	public Texture2D joystickBGTexture;
	public Texture2D joystickKnobTexture_normal;
	public Texture2D joystickKnobTexture_active;
	public fI_VirtualJoystick virtualJoystickScript;
	
	/// <summary>
	/// The finger holding a touch button, -1 for none.
	/// </summary>
	public int touchID = -1;
	public float deadZone;
	public float sensitivity = 1;
	public bool flippedAxis;
	public float _value;
	/// <summary>
	/// A _Key axis's ramp before dead zone and sensitivity.
	/// </summary>
	[System.NonSerialized]
	public float _keyValue;
}

/// <summary>
/// A named set of inputs that LoadDefaultPreset puts in place.
/// </summary>
[System.Serializable]
public class inputPreset
{
	public string presetName = string.Empty;
	public List<inputDefinition> _savedInputs = new List<inputDefinition>();
}

public enum inputType
{
	_Button,
	_Axis
}

public enum buttonType
{
	_Keyboard,
	_Controller,
	_Mouse,
	_Touch
}

/// <summary>
/// _OnDown and _OnUp give 1 for the frame of the press or release, _OnHold while held.
/// </summary>
public enum buttonFrequency
{
	_OnDown,
	_OnUp,
	_OnHold
}

public enum controllerKey
{
	A,
	B,
	X,
	Y,
	LB,
	RB,
	LS,
	RS,
	Select,
	Start
}

public enum mouseButtons
{
	LMB,
	RMB,
	MMB
}

/// <summary>
/// _Region takes touchRegion in screen fractions, _Rect the pixel touchRect as it is.
/// </summary>
public enum touchType
{
	_Region,
	_Rect
}

public enum axisType
{
	_ControllerLeftJoystickX,
	_ControllerLeftJoystickY,
	_ControllerRightJoystickX,
	_ControllerRightJoystickY,
	_ControllerDPadX,
	_ControllerDPadY,
	_ControllerTriggers,
	_MouseX,
	_MouseY,
	_VirtualJoystickX,
	_VirtualJoystickY,
	_GyroscopeX,
	_GyroscopeY,
	_GyroscopeZ,
	_Key,
	_MouseWheel
}

public enum virtualJoystickType
{
	_None,
	_Joystick,
	_TouchPad
}
