// Part of the Unity engine stand-in: renderers, meshes, materials, textures, lights, cameras, GUI, animation, particles and audio, holding what the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// ---------------------------------------------------------------- renderers and meshes
	public class Renderer : Component
	{
		public bool enabled = true;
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
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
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
			// Any name gives a shader here, made on first request and cached by name, while
			// Unity's Shader.Find gives null for a shader it cannot find.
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
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = -1;
		internal Renderer owner;
		Material store; // who the dictionaries belong to: a shallow clone makes its own before writing
		Dictionary<int, Color> colors = new Dictionary<int, Color>();
		Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

		Material() { store = this; }
		public Material(Shader shader) : this() { this.shader = shader; name = string.Empty; }
		public Material(Material source) : this()
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			name = source.name;
			colors = new Dictionary<int, Color>(source.colors);
			textures = new Dictionary<int, Texture>(source.textures);
		}
		void Own()
		{
			if (ReferenceEquals(store, this)) return;
			colors = new Dictionary<int, Color>(colors);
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
		public void SetTexture(string propertyName, Texture value) { SetTexture(Shader.PropertyToID(propertyName), value); }
		public void SetTexture(int nameID, Texture value) { Own(); textures[nameID] = value; }
		public Texture GetTexture(string propertyName) { return GetTexture(Shader.PropertyToID(propertyName)); }
		public Texture GetTexture(int nameID) { Texture t; return textures.TryGetValue(nameID, out t) ? t : null; }

		/// <summary>
		/// Here a property counts as present when the material holds a value for it, or when it is
		/// _Color or _MainTex, with _TintColor only for shaders whose name starts with Particles;
		/// Unity answers from the shader's own property list.
		/// </summary>
		public bool HasProperty(int nameID)
		{
			if (colors.ContainsKey(nameID) || textures.ContainsKey(nameID)) return true;
			string n = Shader.PropertyName(nameID);
			if (n == "_Color" || n == "_MainTex") return true;
			return n == "_TintColor" && shader != null && shader.name != null && shader.name.StartsWith("Particles");
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		static Texture2D white;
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
		/// <summary>
		/// An empty body: SetPixel already writes straight into the pixel array, while in Unity
		/// Apply uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }

		public static Texture2D whiteTexture { get { if (!white) white = Solid("UnityWhite", Color.white); return white; } }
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
		public string text { get { return textValue; } set { textValue = value ?? string.Empty; } }
		public override string ToString() { return text; }
	}

	// ---------------------------------------------------------------- lights and render settings
	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = Color.gray;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	// ---------------------------------------------------------------- camera
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float nearClipPlane = 0.3f;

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

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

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
		public Rect pixelInset;
	}

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public static Color color = Color.white;
		// The last drawing call, for whoever wants to look.
		public static Rect lastRect;
		public static Texture lastTexture;

		public static void DrawTexture(Rect position, Texture image) { lastRect = position; lastTexture = image; }
	}

	public static class GUILayout
	{
		public static string lastText;
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { lastText = text; }
		public static void FlexibleSpace() { }
	}

	public static class Gizmos
	{
		/// <summary>
		/// An empty body: nothing is drawn, where Unity draws the sphere among the Scene view
		/// gizmos.
		/// </summary>
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class Handheld
	{
		/// <summary>
		/// Only logs the path and reports success, so no movie is played, while Unity plays it full
		/// screen on handheld devices.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}
	}

	// ---------------------------------------------------------------- animation and particles
	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public string currentState { get; private set; }
		public int currentLayer { get; private set; }
		public float normalizedTime { get; private set; }
		public float crossFadeDuration { get; private set; }

		public void SetFloat(string name, float value) { floats[name] = value; }

		/// <summary>
		/// Only records the state, layer and time, so no animation is evaluated and nothing moves,
		/// unlike Unity's Animator.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			currentState = stateName;
			currentLayer = layer;
			this.normalizedTime = normalizedTime;
			crossFadeDuration = 0f;
		}
		public void CrossFade(string stateName, float transitionDuration) { CrossFade(stateName, transitionDuration, -1, 0f); }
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
		public Color startColor = Color.white;
		public int maxParticles = 1000;
		public int particleCount;

		/// <summary>
		/// Emit only raises the count, capped at maxParticles. Particles are never simulated and
		/// never expire here, so the count never falls, unlike Unity, where particles die after
		/// their lifetime.
		/// </summary>
		public void Emit(int count) { if (count > 0) particleCount = Math.Min(maxParticles, particleCount + count); }
	}

	// ---------------------------------------------------------------- audio
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool bypassEffects;
		public int priority = 128;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float panLevel = 1f;
		public float spread;
		public float pan;

		[NonSerialized] bool playing;
		[NonSerialized] float startTime;

		bool Alive { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

		// Playing lasts the clip's length in game time (Time.time); a looping source plays until Stop.
		public bool isPlaying
		{
			get
			{
				if (!Alive) { playing = false; return false; }
				if (!playing || clip == null) return false;
				if (loop) return true;
				// Time.time scales with timeScale, so with timeScale 0 a clip keeps playing
				// forever here, while Unity's audio plays on regardless of timeScale. Pitch is
				// ignored too: a clip lasts its length at any pitch.
				if (Time.time - startTime < clip.length) return true;
				playing = false;
				return false;
			}
		}

		public void Play()
		{
			if (clip == null || !Alive) return;
			playing = true;
			startTime = Time.time;
		}
		public void Stop() { playing = false; }
	}
}
