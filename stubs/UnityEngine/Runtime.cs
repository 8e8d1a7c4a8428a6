// Unity engine stand-in: Time, Input, Application, Screen, Resources, PlayerPrefs, Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public const float FrameTime = 1f / 60f;
		static float fixedAccumulator;
		internal static bool inFixedStep;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Advances by a fixed 1/60 s per frame in BeginFrame, not by wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get { return EngineHost.Frame; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : FrameTime * timeScale; } }

		internal static void Reset()
		{
			time = unscaledTime = realtimeSinceStartup = timeSinceLevelLoad = fixedAccumulator = 0;
			timeScale = 1f; fixedDeltaTime = 0.02f; inFixedStep = false;
		}
		internal static void BeginFrame()
		{
			float dt = FrameTime * timeScale;
			time += dt;
			timeSinceLevelLoad += dt;
			unscaledTime += FrameTime;
			realtimeSinceStartup += FrameTime;
			fixedAccumulator += dt;
		}
		internal static bool TakeFixedStep()
		{
			if (fixedAccumulator + 1e-6f < fixedDeltaTime) return false;
			fixedAccumulator -= fixedDeltaTime;
			return true;
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		static bool[] mouseNow = new bool[3], mouseBefore = new bool[3], mouseHeld = new bool[3];
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>(), fingersBefore = new Dictionary<int, Vector2>();
		static Dictionary<int, Vector2> fingersHeld = new Dictionary<int, Vector2>();
		static Touch[] touchList = new Touch[0];
		static string[] joysticks = new string[0];
		public static Vector3 mousePosition;
		public static Vector3 acceleration;

		internal static void Reset()
		{
			keysNow.Clear(); keysBefore.Clear(); keysHeld.Clear(); axes.Clear();
			mouseNow = new bool[3]; mouseBefore = new bool[3]; mouseHeld = new bool[3];
			fingers.Clear(); fingersBefore.Clear(); fingersHeld.Clear(); touchList = new Touch[0];
			joysticks = new string[0]; mousePosition = Vector3.zero; acceleration = Vector3.zero;
		}

		// ---- what the host feeds: the state held from the next frame on
		public static void SetKey(KeyCode key, bool down) { if (down) keysHeld.Add(key); else keysHeld.Remove(key); }
		public static void SetMouseButton(int button, bool down) { mouseHeld[button] = down; }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetTouches(params Vector2[] positions)
		{
			fingersHeld = new Dictionary<int, Vector2>();
			for (int i = 0; i < positions.Length; i++) fingersHeld[i] = positions[i];
		}
		public static void SetJoystickNames(params string[] names) { joysticks = names; }

		internal static void BeginFrame()
		{
			keysBefore = keysNow; keysNow = new HashSet<KeyCode>(keysHeld);
			mouseBefore = mouseNow; mouseNow = (bool[])mouseHeld.Clone();
			fingersBefore = fingers; fingers = new Dictionary<int, Vector2>(fingersHeld);
			List<Touch> list = new List<Touch>();
			foreach (KeyValuePair<int, Vector2> f in fingers)
			{
				Vector2 before;
				bool had = fingersBefore.TryGetValue(f.Key, out before);
				list.Add(new Touch
				{
					fingerId = f.Key, position = f.Value, deltaTime = Time.FrameTime, tapCount = 1,
					deltaPosition = had ? f.Value - before : Vector2.zero,
					phase = !had ? TouchPhase.Began : (f.Value == before ? TouchPhase.Stationary : TouchPhase.Moved)
				});
			}
			foreach (KeyValuePair<int, Vector2> f in fingersBefore)
				if (!fingers.ContainsKey(f.Key)) list.Add(new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Ended, tapCount = 1 });
			touchList = list.ToArray();
		}

		public static bool GetKey(KeyCode key) { return keysNow.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key) && !keysBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keysNow.Contains(key) && keysBefore.Contains(key); }
		public static bool GetMouseButton(int button) { return mouseNow[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseNow[button] && !mouseBefore[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouseNow[button] && mouseBefore[button]; }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static bool isLoadingLevel { get; internal set; }
		/// <summary>
		/// Always LinuxPlayer in this stub, whatever machine runs the code.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(p))
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "SparkleGame");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static void LoadLevel(string name) { EngineHost.RequestLevel(name); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineHost.RequestAdditive(name); }
		public static void Quit()
		{
			foreach (GameObject go in EngineHost.SceneObjects())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) EngineHost.CallMessage(c, "OnApplicationQuit");
			EngineHost.QuitRequested = true;
		}
		/// <summary>
		/// Only logs the address, so nothing is opened.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static bool fullScreen;
	}

	public static class Resources
	{
		public static Object Load(string path) { return EngineHost.LoadResource(path, null); }
		public static Object Load(string path, Type systemTypeInstance) { return EngineHost.LoadResource(path, systemTypeInstance); }
		/// <summary>
		/// Searches only the game objects and components in the scene list, so assets such as
		/// materials or textures are never returned, unlike Unity's.
		/// </summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> r = new List<T>();
			foreach (GameObject go in EngineHost.SceneObjects())
			{
				if (go is T) r.Add((T)(object)go);
				foreach (Component c in go.components) if (c is T) r.Add((T)(object)c);
			}
			return r.ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { doneFlag = true, progressValue = 1 }; }
	}

	public static class PlayerPrefs
	{
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Read()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			if (!File.Exists(FilePath)) return d;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) d[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
			}
			return d;
		}
		static void Write(Dictionary<string, string> d)
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> e in d) lines.Add(Uri.EscapeDataString(e.Key) + "\t" + Uri.EscapeDataString(e.Value));
			File.WriteAllLines(FilePath, lines);
		}
		/// <summary>
		/// Each call reads the whole file, and SetString rewrites it at once, while Unity keeps the
		/// values in memory and writes them on Save or quit.
		/// </summary>
		public static void SetString(string key, string value) { Dictionary<string, string> d = Read(); d[key] = value; Write(d); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { string v; return Read().TryGetValue(key, out v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Read().ContainsKey(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { EngineHost.Log("Warning: " + message); }
		public static void LogError(object message) { EngineHost.Log("Error: " + message); }
		public static void LogException(Exception exception) { EngineHost.Log("Exception: " + exception); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}
}
