// Part of the Unity engine stand-in: renderers, meshes, materials, textures, lights, cameras, GUI, animation, particles and audio, holding what the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	// ---------------------------------------------------------------- renderers and meshes
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material[] slots = new Material[0];

		public Material[] sharedMaterials
		{
			get { return (Material[])slots.Clone(); }
			set { slots = value != null ? (Material[])value.Clone() : new Material[0]; }
		}
		public Material sharedMaterial
		{
			get { return slots.Length > 0 ? slots[0] : null; }
			set
			{
				if (slots.Length == 0) slots = new Material[1];
				else slots = (Material[])slots.Clone();
				slots[0] = value;
			}
		}
		// Unity gives each renderer its own copy of a material the first time `material`/`materials` is read.
		public Material material
		{
			get
			{
				if (slots.Length == 0) slots = new Material[1];
				return Instance(0);
			}
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				Material[] r = new Material[slots.Length];
				for (int i = 0; i < slots.Length; i++) r[i] = Instance(i);
				return r;
			}
			set { sharedMaterials = value; }
		}
		Material Instance(int i)
		{
			Material m = slots[i];
			if (m == null) m = new Material(Shader.Find("Diffuse"));
			else if (ReferenceEquals(m.owner, this)) return m;
			else m = new Material(m) { name = m.name + " (Instance)" };
			m.owner = this;
			slots = (Material[])slots.Clone();
			slots[i] = m;
			return m;
		}

		public bool isVisible { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
		public virtual Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				if (mf == null || mf.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = mf.sharedMesh.bounds;
				Vector3 lo = local.min, hi = local.max;
				Bounds world = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				for (int c = 1; c < 8; c++)
					world.Encapsulate(transform.TransformPoint(new Vector3((c & 1) != 0 ? hi.x : lo.x, (c & 2) != 0 ? hi.y : lo.y, (c & 4) != 0 ? hi.z : lo.z)));
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh
		{
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public int subMeshCount = 1;

		public int vertexCount { get { return vertices != null ? vertices.Length : 0; } }
		public Bounds bounds
		{
			get
			{
				if (vertices == null || vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	// ---------------------------------------------------------------- materials, shaders, textures
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly List<string> names = new List<string>();

		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			if (!shaders.TryGetValue(name, out s) || !s) shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id)) { id = names.Count + 1; ids[name] = id; names.Add(name); }
			return id;
		}
		internal static string PropertyName(int id) { return id > 0 && id <= names.Count ? names[id - 1] : null; }
		public bool isSupported { get { return true; } }
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = -1;
		internal Renderer owner;
		Material store; // who the dictionaries belong to: a shallow clone makes its own before writing
		Dictionary<int, Color> colors = new Dictionary<int, Color>();
		Dictionary<int, float> floats = new Dictionary<int, float>();
		Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

		Material() { store = this; }
		public Material(Shader shader) : this() { this.shader = shader; name = string.Empty; }
		public Material(string contents) : this(Shader.Find("Diffuse")) { }
		public Material(Material source) : this()
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			name = source.name;
			colors = new Dictionary<int, Color>(source.colors);
			floats = new Dictionary<int, float>(source.floats);
			textures = new Dictionary<int, Texture>(source.textures);
		}
		void Own()
		{
			if (ReferenceEquals(store, this)) return;
			colors = new Dictionary<int, Color>(colors);
			floats = new Dictionary<int, float>(floats);
			textures = new Dictionary<int, Texture>(textures);
			store = this;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { SetColor(Shader.PropertyToID(propertyName), value); }
		public void SetColor(int nameID, Color value) { Own(); colors[nameID] = value; }
		// An unset colour reads as white: a plain material is white.
		public Color GetColor(string propertyName) { return GetColor(Shader.PropertyToID(propertyName)); }
		public Color GetColor(int nameID) { Color c; return colors.TryGetValue(nameID, out c) ? c : Color.white; }
		public void SetFloat(string propertyName, float value) { SetFloat(Shader.PropertyToID(propertyName), value); }
		public void SetFloat(int nameID, float value) { Own(); floats[nameID] = value; }
		public float GetFloat(string propertyName) { return GetFloat(Shader.PropertyToID(propertyName)); }
		public float GetFloat(int nameID) { float f; return floats.TryGetValue(nameID, out f) ? f : 0f; }
		public void SetInt(string propertyName, int value) { SetFloat(propertyName, value); }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
		public void SetTexture(string propertyName, Texture value) { SetTexture(Shader.PropertyToID(propertyName), value); }
		public void SetTexture(int nameID, Texture value) { Own(); textures[nameID] = value; }
		public Texture GetTexture(string propertyName) { return GetTexture(Shader.PropertyToID(propertyName)); }
		public Texture GetTexture(int nameID) { Texture t; return textures.TryGetValue(nameID, out t) ? t : null; }

		public bool HasProperty(string propertyName) { return HasProperty(Shader.PropertyToID(propertyName)); }
		public bool HasProperty(int nameID)
		{
			if (colors.ContainsKey(nameID) || floats.ContainsKey(nameID) || textures.ContainsKey(nameID)) return true;
			string n = Shader.PropertyName(nameID);
			if (n == "_Color" || n == "_MainTex") return true;
			return n == "_TintColor" && shader != null && shader.name != null && shader.name.StartsWith("Particles");
		}
		public void CopyPropertiesFromMaterial(Material mat)
		{
			Own();
			foreach (KeyValuePair<int, Color> p in mat.colors) colors[p.Key] = p.Value;
			foreach (KeyValuePair<int, float> p in mat.floats) floats[p.Key] = p.Value;
			foreach (KeyValuePair<int, Texture> p in mat.textures) textures[p.Key] = p.Value;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		static Texture2D white, black;
		Color[] pixels;
		Texture2D store;

		Texture2D() { store = this; pixels = new Color[0]; }
		public Texture2D(int width, int height) : this()
		{
			this.width = width;
			this.height = height;
			pixels = new Color[Math.Max(0, width * height)];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}
		void Own() { if (!ReferenceEquals(store, this)) { pixels = (Color[])pixels.Clone(); store = this; } }

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			Own();
			pixels[y * width + x] = color;
		}
		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors)
		{
			Own();
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[Math.Max(0, width * height)];
			store = this;
			return true;
		}

		public static Texture2D whiteTexture { get { if (!white) white = Solid("UnityWhite", Color.white); return white; } }
		public static Texture2D blackTexture { get { if (!black) black = Solid("UnityBlack", Color.black); return black; } }
		static Texture2D Solid(string name, Color c)
		{
			Texture2D t = new Texture2D(4, 4) { name = name };
			for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = c;
			return t;
		}
	}

	public class TextAsset : Object
	{
		string textValue = string.Empty;
		byte[] bytesValue;
		public string text { get { return textValue; } set { textValue = value ?? string.Empty; bytesValue = null; } }
		public byte[] bytes
		{
			get { return bytesValue ?? System.Text.Encoding.UTF8.GetBytes(textValue); }
			set { bytesValue = value; textValue = value != null ? System.Text.Encoding.UTF8.GetString(value) : string.Empty; }
		}
		public override string ToString() { return text; }
	}

	// ---------------------------------------------------------------- lights and render settings
	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public int cullingMask = -1;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
	}

	// ---------------------------------------------------------------- camera
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public int cullingMask = -1;
		public float depth;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.SceneObjects())
				{
					if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					foreach (Component c in go.components)
						if (c is Camera && !c.destroyed && ((Camera)c).enabled) return (Camera)c;
				}
				return null;
			}
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> r = new List<Camera>();
				foreach (GameObject go in EngineHost.SceneObjects())
				{
					if (go.destroyed || !go.activeInHierarchy) continue;
					foreach (Component c in go.components)
						if (c is Camera && !c.destroyed && ((Camera)c).enabled) r.Add((Camera)c);
				}
				return r.ToArray();
			}
		}
		public static int allCamerasCount { get { return allCameras.Length; } }

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }
		public void Render() { }

		// Viewport point (0..1 across the camera rect) with z the distance along the view direction.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f;
			Vector3 local;
			if (orthographic) local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, v.z);
			else
			{
				float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				local = new Vector3(nx * tan * aspect * v.z, ny * tan * v.z, v.z);
			}
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hx, hy;
			if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
			else
			{
				float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				float z = Mathf.Abs(local.z) > 1e-6f ? local.z : 1e-6f;
				hy = tan * z; hx = hy * aspect;
			}
			return new Vector3((local.x / hx + 1f) * 0.5f, (local.y / hy + 1f) * 0.5f, local.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect p = pixelRect; return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (s.x - p.x) / p.width : 0f, p.height != 0f ? (s.y - p.y) / p.height : 0f, s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			if (orthographic)
			{
				Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
				return new Ray(o, transform.forward);
			}
			// From the camera position through the point.
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1f)) - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	// ---------------------------------------------------------------- immediate GUI (holds what is set)
	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// pixelInset in pixels, offset by the transform's position in viewport units; y grows upward.
		public Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}
		public bool HitTest(Vector3 screenPosition) { return enabled && gameObject.activeInHierarchy && GetScreenRect().Contains(screenPosition); }
		public bool HitTest(Vector3 screenPosition, Camera camera) { return HitTest(screenPosition); }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public int fontSize;
		public bool wordWrap;
		public bool richText;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
			hover = new GUIStyleState { textColor = other.hover.textColor, background = other.hover.background };
			active = new GUIStyleState { textColor = other.active.textColor, background = other.active.background };
			fontSize = other.fontSize;
			wordWrap = other.wordWrap;
			richText = other.richText;
		}
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static int depth;
		// The last drawing call, for whoever wants to look.
		public static Rect lastRect;
		public static Texture lastTexture;
		public static string lastText;

		public static void DrawTexture(Rect position, Texture image) { lastRect = position; lastTexture = image; }
		public static void Label(Rect position, string text) { lastRect = position; lastText = text; }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
		public static void Box(Rect position, string text) { lastRect = position; lastText = text; }
		public static bool Button(Rect position, string text) { lastRect = position; lastText = text; return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
	}

	public static class GUILayout
	{
		public static string lastText;
		public static void Label(string text, params GUILayoutOption[] options) { lastText = text; }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { lastText = text; }
		public static bool Button(string text, params GUILayoutOption[] options) { lastText = text; return false; }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { lastText = text; return false; }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full); }
		public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full); }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}
		public static void Vibrate() { }
	}

	// ---------------------------------------------------------------- animation and particles
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public bool applyRootMotion;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public string currentState { get; private set; }
		public int currentLayer { get; private set; }
		public float normalizedTime { get; private set; }
		public float crossFadeDuration { get; private set; }

		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetTrigger(string name) { bools[name] = true; }
		public void ResetTrigger(string name) { bools[name] = false; }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			currentState = stateName;
			currentLayer = layer;
			this.normalizedTime = normalizedTime;
			crossFadeDuration = 0f;
		}
		public void CrossFade(string stateName, float transitionDuration) { CrossFade(stateName, transitionDuration, -1, 0f); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { CrossFade(stateName, transitionDuration, layer, 0f); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
		{
			Play(stateName, layer, normalizedTime);
			crossFadeDuration = transitionDuration;
		}
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public float startRotation;
		public float gravityModifier;
		public float playbackSpeed = 1f;
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public int maxParticles = 1000;
		public int particleCount;
		bool playing = true;
		bool paused;

		public bool isPlaying { get { return playing && !paused; } }
		public bool isStopped { get { return !playing; } }
		public bool isPaused { get { return paused; } }
		public bool IsAlive() { return playing || particleCount > 0; }
		public bool IsAlive(bool withChildren) { return IsAlive(); }

		public void Emit(int count) { if (count > 0) particleCount = Math.Min(maxParticles, particleCount + count); }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) { p.playing = true; p.paused = false; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) { p.playing = false; p.paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) if (p.playing) p.paused = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p.particleCount = 0; }
		ParticleSystem[] Family(bool withChildren) { return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
	}

	// ---------------------------------------------------------------- audio
	public class AudioClip : Object
	{
		public float length = 1f;
		public int frequency = 44100;
		public int channels = 1;
		public bool isReadyToPlay = true;
		public int samples { get { return (int)(length * frequency); } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool mute;
		public bool bypassEffects;
		public int priority = 128;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float panLevel = 1f;
		public float spread;
		public float pan;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;

		[NonSerialized] bool playing, paused;
		[NonSerialized] float startTime, pausedAt, oneShotEnd;

		bool Alive { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

		// Playing lasts the clip's length in game time (Time.time); a looping source plays until Stop.
		public bool isPlaying
		{
			get
			{
				if (!Alive) { playing = paused = false; oneShotEnd = 0f; return false; }
				if (oneShotEnd > Time.time) return true;
				if (!playing || paused || clip == null) return false;
				if (loop) return true;
				if (Time.time - startTime < clip.length) return true;
				playing = false;
				return false;
			}
		}
		public float time
		{
			get
			{
				if (clip == null || !playing) return 0f;
				float t = (paused ? pausedAt : Time.time) - startTime;
				if (t < 0f) return 0f;
				if (loop) return clip.length > 0f ? Mathf.Repeat(t, clip.length) : 0f;
				return t < clip.length ? t : 0f;
			}
			set { startTime = (paused ? pausedAt : Time.time) - value; }
		}

		public void Play()
		{
			if (clip == null || !Alive) return;
			if (playing && paused) { startTime += Time.time - pausedAt; paused = false; return; }
			playing = true;
			paused = false;
			startTime = Time.time;
		}
		public void Play(ulong delay) { Play(); if (playing) startTime += (float)delay / 44100f; }
		public void PlayDelayed(float delay) { Play(); if (playing) startTime += delay; }
		public void Stop() { playing = paused = false; oneShotEnd = 0f; }
		public void Pause()
		{
			if (!isPlaying || !playing) return;
			paused = true;
			pausedAt = Time.time;
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !Alive) return;
			oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length);
		}
	}
}
