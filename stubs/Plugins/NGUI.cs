// Stand-in for NGUI (Tasharen Entertainment's GUI plug-in): the widgets, panels, buttons and the event
// camera that the game's scripts use. The widgets hold what the scripts set; nothing is drawn.
using UnityEngine;

/// <summary>Base of the drawable widgets: a colour whose alpha is also reachable as <see cref="alpha"/>.</summary>
public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }

	/// <summary>The same value as color.a.</summary>
	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

/// <summary>A group of widgets faded together. Not clamped: fades may overshoot below 0 or above 1.</summary>
public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIButton : MonoBehaviour
{
	public string normalSprite = string.Empty;
	public Color defaultColor = Color.white;
}

public class UIAnchor : MonoBehaviour
{
}

/// <summary>A text field; setting the value also shows it on its label.</summary>
public class UIInput : MonoBehaviour
{
	public UILabel label;
	[SerializeField] string mValue = string.Empty;

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? string.Empty;
			if (label != null) label.text = mValue;
		}
	}
}

/// <summary>Where the controller selection goes from this object.</summary>
public class UIKeyNavigation : MonoBehaviour
{
	public GameObject onClick;
}

/// <summary>The camera that turns input into NGUI events, and the shared selection state.</summary>
public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public static ControlScheme currentScheme = ControlScheme.Mouse;
	public static GameObject selectedObject;
	public static GameObject hoveredObject;

	public bool useController = true;
	public bool useMouse = true;

	/// <summary>The first enabled UICamera on an active object in the scene, or null.</summary>
	public static UICamera eventHandler
	{
		get
		{
			Object[] cameras = Object.FindObjectsOfType(typeof(UICamera));
			return cameras.Length > 0 ? (UICamera)cameras[0] : null;
		}
	}
}
