// Unity engine stand-in: the player loop (lifecycle, coroutines, messages, scenes, destroy queue) and
// the small public entry that the Unity-player stand-in (stubs/UnityPlayer) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<string, Func<string, Type, Object>>> resourceBuilders = new List<KeyValuePair<string, Func<string, Type, Object>>>();
		static readonly Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static string pendingLevel;
		static int building;

		public static int Frame { get; private set; }
		public static bool QuitRequested { get; internal set; }
		/// <summary>Objects created while this is set are assets (prefabs, resources): outside the scene, not run.</summary>
		public static bool BuildingAssets { get; set; }
		/// <summary>Where Debug output goes; the console by default.</summary>
		public static Action<string> Log = Console.WriteLine;

		/// <summary>Forgets everything: scene, time, input, registrations. Used before a new run.</summary>
		public static void Reset()
		{
			scene.Clear(); pendingAwake.Clear(); coroutines.Clear(); destroyQueue.Clear(); sceneLoads.Clear();
			sceneBuilders.Clear(); resourceBuilders.Clear(); resourceCache.Clear();
			pendingLevel = null; building = 0; Frame = 0; QuitRequested = false; BuildingAssets = false;
			Time.Reset(); Input.Reset(); Physics.Reset();
			Social.Active = null; // a new run starts with the local user signed out
			Application.loadedLevelName = string.Empty; Application.isLoadingLevel = false;
		}

		public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }
		/// <summary>A builder for one resource path, or for every path under a folder when the key ends in '/'.</summary>
		public static void RegisterResource(string pathOrFolder, Func<string, Type, Object> builder)
		{
			resourceBuilders.Insert(0, new KeyValuePair<string, Func<string, Type, Object>>(pathOrFolder, builder));
		}

		/// <summary>Runs one frame of 1/60 s: scene loads, Start, FixedUpdate and physics, Update, coroutines, LateUpdate, OnGUI, destroys.</summary>
		public static void RunFrame()
		{
			Frame++;
			Time.BeginFrame();
			Input.BeginFrame();
			ProcessSceneLoads();
			RunStarts();
			while (Time.TakeFixedStep())
			{
				Time.inFixedStep = true;
				ForEachBehaviour("FixedUpdate");
				Physics.Step();
				Time.inFixedStep = false;
			}
			ForEachBehaviour("Update");
			RunCoroutines(false);
			ForEachBehaviour("LateUpdate");
			// OnGUI is called once per frame here, while Unity calls it once per GUI event, so a
			// frame there gets at least a layout call and a repaint call.
			ForEachBehaviour("OnGUI");
			RunCoroutines(true);
			ProcessDestroys();
			if (pendingLevel != null) LoadLevelNow();
		}
		public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) RunFrame(); }
		public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds * 60f - 0.001f)); }

		// ---------------------------------------------------------------- scene and lifecycle
		internal static List<GameObject> SceneObjects() { return new List<GameObject>(scene); }
		internal static void Register(GameObject go) { scene.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			if (building > 0) pendingAwake.Add(mb);
			else if (c.gameObject.activeInHierarchy) Awaken(mb);
		}
		static void Awaken(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			CallMessage(mb, "Awake");
			if (mb.enabled && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnEnable");
		}
		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.GetComponentsInChildren<Component>(true))
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || !mb.gameObject.activeInHierarchy == nowActive) continue;
				if (nowActive)
				{
					if (building > 0 && !mb.awoken) continue;
					if (!mb.awoken) Awaken(mb);
					else if (mb.enabled) CallMessage(mb, "OnEnable");
				}
				else EndingMessage(mb, true, "OnDisable");
			}
		}
		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			CallMessage(mb, mb.enabled ? "OnEnable" : "OnDisable");
		}

		/// <summary>Builds objects with Awake and OnEnable held back until the whole group exists, as a scene load does.</summary>
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			if (building == 0)
			{
				List<MonoBehaviour> list = new List<MonoBehaviour>(pendingAwake);
				pendingAwake.Clear();
				foreach (MonoBehaviour mb in list) if (!mb.destroyed && mb.gameObject.activeInHierarchy) Awaken(mb);
			}
		}

		static void RunStarts()
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.started || !mb.awoken || mb.destroyed || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					MethodInfo m = FindMethod(mb.GetType(), "Start", 0);
					if (m == null) continue;
					try
					{
						object r = m.Invoke(mb, null);
						if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null);
					}
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				}
		}

		static void ForEachBehaviour(string message)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || !mb.started || mb.destroyed || !mb.enabled) continue;
					CallMessage(mb, message);
				}
			}
		}

		/// <summary>Calls a lifecycle or message method whatever its access; an exception is logged and ends only that call.</summary>
		public static bool CallMessage(object target, string method, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), method, args.Length);
			if (m == null && args.Length == 1) m = FindMethod(target.GetType(), method, 0);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0])) return false;
			try { m.Invoke(target, ps.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
				if (found != null) break;
			}
			methodCache[key] = found;
			return found;
		}
		internal static bool Deliver(GameObject go, string method, object value, bool active)
		{
			if (!active || go.destroyed) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					received |= value == null ? CallMessage(c, method) : CallMessage(c, method, value);
			return received;
		}

		// ---------------------------------------------------------------- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && (name == null || co.methodName == name))
				{
					co.done = true;
					coroutines.Remove(co);
				}
		}
		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || co.done)
			{
				co.done = true;
				coroutines.Remove(co);
				return;
			}
			object y = co.routine.Current;
			co.resumeFrame = Frame + 1;
			co.waitingFor = y;
			if (y is WaitForSeconds) co.waitingFor = Time.time + ((WaitForSeconds)y).seconds;
		}
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitingFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is float) return Time.time >= (float)w - 1e-5f;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			// Any other yielded value, null included, resumes on the next frame. In Unity, a
			// yielded WaitForFixedUpdate instead resumes after the next fixed step, and a yielded
			// WWW resumes only when its download is done.
			return Frame >= co.resumeFrame;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !coroutines.Contains(co)) continue;
				if (co.owner.destroyed || co.owner.gameObject.destroyed) { coroutines.Remove(co); co.done = true; continue; }
				if (Ready(co, endOfFrame)) Step(co);
			}
		}

		// ---------------------------------------------------------------- destroy
		internal static void QueueDestroy(Object obj, float t)
		{
			foreach (KeyValuePair<Object, float> e in destroyQueue) if (ReferenceEquals(e.Key, obj)) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> e in destroyQueue.ToArray())
			{
				if (Time.time + 1e-5f < e.Value) continue;
				destroyQueue.Remove(e);
				if (!e.Key.destroyed) DestroyNow(e.Key);
			}
		}
		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				bool active = go.activeInHierarchy;
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				// As in Unity, every component still finds its siblings in its OnDisable and OnDestroy.
				Component[] components = go.components.ToArray();
				foreach (Component c in components) EndingMessage(c, active, "OnDisable");
				foreach (Component c in components) EndingMessage(c, active, "OnDestroy");
				foreach (Component c in components) Forget(c);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				scene.Remove(go);
				return;
			}
			Component comp = obj as Component;
			// Destroying a Transform is silently ignored here, while Unity refuses it and logs an
			// error.
			if (comp is Transform) return;
			if (comp != null) { DestroyComponent(comp, comp.gameObject.activeInHierarchy); comp.gameObject.components.Remove(comp); return; }
			obj.destroyed = true;
		}
		/// <summary>OnDisable (its coroutines stopped first) or OnDestroy to an awoken behaviour being deactivated or destroyed.</summary>
		static void EndingMessage(Component c, bool active, string message)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !mb.awoken || mb.destroyed) return;
			if (message == "OnDisable")
			{
				StopCoroutines(mb, null);
				if (!active || !mb.enabled) return;
			}
			CallMessage(mb, message);
		}
		static void DestroyComponent(Component c, bool active)
		{
			EndingMessage(c, active, "OnDisable");
			EndingMessage(c, active, "OnDestroy");
			Forget(c);
		}
		static void Forget(Component c)
		{
			c.destroyed = true;
			Physics.Forget(c);
		}

		// ---------------------------------------------------------------- scenes
		internal static void RequestLevel(string name)
		{
			pendingLevel = name;
			Application.isLoadingLevel = true;
		}
		internal static AsyncOperation RequestAdditive(string name)
		{
			AsyncOperation op = new AsyncOperation { sceneName = name, readyFrame = Frame + 1 };
			sceneLoads.Add(op);
			return op;
		}
		static void ProcessSceneLoads()
		{
			foreach (AsyncOperation op in sceneLoads.ToArray())
			{
				if (Frame < op.readyFrame) continue;
				if (!op.allowSceneActivation) { op.progressValue = 0.9f; continue; }
				sceneLoads.Remove(op);
				BuildScene(op.sceneName);
				op.progressValue = 1f;
				op.doneFlag = true;
			}
		}
		static void BuildScene(string name)
		{
			Action builder;
			if (!sceneBuilders.TryGetValue(name, out builder))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Build(builder);
		}
		/// <summary>Loads a scene at once, replacing the current one (used for the first scene).</summary>
		public static void LoadFirstLevel(string name) { pendingLevel = name; LoadLevelNow(); }
		static void LoadLevelNow()
		{
			string name = pendingLevel;
			pendingLevel = null;
			Application.isLoadingLevel = true;
			foreach (GameObject go in SceneObjects())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			destroyQueue.RemoveAll(e => e.Key.destroyed);
			BuildScene(name);
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0;
			Application.isLoadingLevel = false;
			// OnLevelWasLoaded always receives 0 here, while Unity passes the build index of the
			// level just loaded.
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && go.activeInHierarchy) CallMessage(c, "OnLevelWasLoaded", 0);
		}

		// ---------------------------------------------------------------- resources
		internal static Object LoadResource(string path, Type type)
		{
			// One asset per path, whatever type it is asked as.
			Object cached;
			if (resourceCache.TryGetValue(path, out cached) && cached) return type == null || type.IsInstanceOfType(cached) ? cached : null;
			Object made = null;
			foreach (KeyValuePair<string, Func<string, Type, Object>> b in resourceBuilders)
				if (b.Key == path || (b.Key.EndsWith("/") && path.StartsWith(b.Key)))
				{
					bool was = BuildingAssets;
					BuildingAssets = true;
					try { made = b.Value(path, type); }
					finally { BuildingAssets = was; }
					if (made != null) break;
				}
			// A path with no registered builder still gives an object for GameObject, Object,
			// AudioClip, Texture, Texture2D or TextAsset requests: a mesh-and-material GameObject,
			// an empty clip, a 2x2 texture or an empty text asset. Unity's Resources.Load returns
			// null when nothing exists at the path.
			if (made == null) made = Placeholder(path, type ?? typeof(GameObject));
			if (made != null && type != null && !type.IsInstanceOfType(made)) return null;
			resourceCache[path] = made;
			return made;
		}
		static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				bool was = BuildingAssets;
				BuildingAssets = true;
				GameObject go = new GameObject(name);
				go.AddComponent<MeshFilter>().mesh = new Mesh();
				go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
				BuildingAssets = was;
				return go;
			}
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(TextAsset)) return new TextAsset { name = name };
			return null;
		}

		// ---------------------------------------------------------------- instantiate
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null) return CloneObject(original);
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = null;
			Build(() =>
			{
				copy = CloneTree(source, null, map);
				CopyFields(map);
				copy.name = source.name + "(Clone)";
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			});
			if (original is Component) return (Object)map[original];
			return copy;
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			bool was = BuildingAssets;
			BuildingAssets = false;
			GameObject go = new GameObject(src.name);
			BuildingAssets = was;
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}
		static void CopyFields(Dictionary<object, object> map)
		{
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				Component from = pair.Key as Component;
				if (from == null || from is Transform) continue;
				Component to = (Component)pair.Value;
				bool engineType = IsEngineType(from.GetType());
				for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerialized(f, engineType || IsEngineType(t)))
							f.SetValue(to, DeepCopy(f.GetValue(from), map));
				if (to is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
				ComponentAdded(to);
			}
		}
		/// <summary>As Unity's serialisation does, a serialized field of a [Serializable] class or list type is never null.</summary>
		internal static void FillSerializedFields(Component c)
		{
			if (IsEngineType(c.GetType())) return;
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (!IsSerialized(f, false) || f.GetValue(c) != null || typeof(Object).IsAssignableFrom(ft) || ft == typeof(string)) continue;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if ((ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) || (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null))
						f.SetValue(c, Activator.CreateInstance(ft));
				}
		}
		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly || t.Namespace != null && t.Assembly.GetName().Name == "Plugins"; }
		internal static bool IsSerialized(FieldInfo f, bool engineType)
		{
			if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Behaviour)) return false;
			return engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}
		static object DeepCopy(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			Type t = value.GetType();
			if (value is Object)
			{
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (t.IsPrimitive || t.IsEnum || value is string || (t.IsValueType && t.Namespace == "UnityEngine")) return value;
			if (value is Array)
			{
				Array a = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(DeepCopy(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value) copy.Add(DeepCopy(o, map));
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerialized(f, false)) f.SetValue(copy, DeepCopy(f.GetValue(value), map));
				return copy;
			}
			// A serialized field holding some other class, such as a Dictionary or a class without
			// [Serializable], leaves the clone sharing the very same object as the original. Unity
			// does not serialize such fields, so its clone keeps whatever its own construction
			// gave them.
			return value;
		}
		static Object CloneObject(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, f.GetValue(original));
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
