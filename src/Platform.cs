/*
 * Gives static access to a single IPlatform. Current reuses an AndroidPlatform found in the scene
 * or creates one on a new GameObject named Platform, and Initialize forwards to that instance's
 * Initialize only on the first call in a run.
 */
using UnityEngine;

public class Platform : MonoBehaviour 
{ 
	
	public static IPlatform _platform = null;
	private static bool _platformInitialized = false;
	
	public static IPlatform Current
	{
		get
		{
			if (_platform == null)
			{
                _platform = FindObjectOfType<AndroidPlatform> ();
                if (_platform == null)
                {
				    _platform = CreatePlatform();
                }
			}
			return _platform;
		}



	}
	
	
	private static IPlatform CreatePlatform()
	{
        GameObject go = new GameObject();
        go.name = "Platform";
        // Keeps the platform object alive across scene loads, so the cached _platform stays valid.
        DontDestroyOnLoad(go);

        return go.AddComponent<AndroidPlatform>();

	}

	public static void Initialize()
	{
        if (!_platformInitialized)
        {
            _platformInitialized = true;
            Current.Initialize();
        }
	}

	public static bool MultiTouchEnabled
	{
		get 
		{
			return true;
		}
	}
	
	
}
