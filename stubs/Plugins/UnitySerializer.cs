// Stand-in for UnitySerializer (Whydoidoit's save/load plug-in): JSON (de)serialization of the fields
// Unity would serialize, handed on to Newtonsoft.Json, and LevelSerializer's save and load of the
// identified scene objects' names, active flags, transforms and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

/// <summary>Marks a non-public field to be saved.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class SerializeThis : Attribute
{
}

namespace Serialization
{
	public static class UnitySerializer
	{
		/// <summary>Public instance fields and non-public ones marked [SerializeThis] or [SerializeField];
		/// no properties, no readonly fields, nothing that holds a UnityEngine.Object.</summary>
		sealed class FieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				HashSet<string> names = new HashSet<string>();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(flags))
					{
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), true)) continue;
						bool wanted = f.IsPublic || f.IsDefined(typeof(SerializeThis), true) || f.IsDefined(typeof(SerializeField), true);
						if (!wanted || HoldsUnityObject(f.FieldType) || !names.Add(f.Name)) continue;
						members.Add(f);
					}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}

			static bool HoldsUnityObject(Type t)
			{
				if (typeof(UnityEngine.Object).IsAssignableFrom(t)) return true;
				if (t.IsArray) return HoldsUnityObject(t.GetElementType());
				if (t.IsGenericType && typeof(IEnumerable).IsAssignableFrom(t))
					foreach (Type a in t.GetGenericArguments()) if (HoldsUnityObject(a)) return true;
				return false;
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore,
		};

		public static string JSONSerialize(object data)
		{
			return JsonConvert.SerializeObject(data, settings);
		}

		public static T JSONDeserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		/// <summary>Fills an existing object from JSON; lists and objects it holds are replaced, and a list or
		/// dictionary target is emptied first.</summary>
		public static void JSONDeserializeInto(string json, object target)
		{
			if (target == null || string.IsNullOrWhiteSpace(json)) return;
			if (target is IList && !((IList)target).IsFixedSize) ((IList)target).Clear();
			else if (target is IDictionary) ((IDictionary)target).Clear();
			JsonConvert.PopulateObject(json, target, settings);
		}
	}
}

/// <summary>Saves and restores the identified objects of the scene.</summary>
public static class LevelSerializer
{
	public class StoredObject
	{
		public string Id;
		public string Name;
		public bool Active;
		public bool HasParent;
		public string ParentId;
		public Vector3 LocalPosition;
		public Quaternion LocalRotation;
		public Vector3 LocalScale;
		public List<StoredComponent> Components = new List<StoredComponent>();
	}

	/// <summary>A component's type and, for a script, its saved fields as JSON.</summary>
	public class StoredComponent
	{
		public string Type;
		public string Data;
	}

	public class StoredLevel
	{
		public string RootId;
		public List<StoredObject> Objects = new List<StoredObject>();
	}

	static bool loading;
	static bool forced;
	static int loadFrame = int.MinValue;

	/// <summary>True during LoadNow and until the Start calls of the frame after it have run.</summary>
	public static bool IsDeserializing
	{
		get
		{
			int frame = Time.frameCount;
			return loading || forced || (frame >= loadFrame && frame <= loadFrame + 1);
		}
		set
		{
			forced = value;
			if (!value) { loading = false; loadFrame = int.MinValue; }
		}
	}

	/// <summary>Records Id, name, active flag, parent's Id, local pose and components (with the saved fields
	/// of its scripts) of every active scene object with a UniqueIdentifier; id is kept in the data as the
	/// saved root's Id.</summary>
	public static byte[] SerializeLevel(bool urgent, string id)
	{
		StoredLevel level = new StoredLevel { RootId = id };
		HashSet<string> seen = new HashSet<string>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
		{
			GameObject go = (GameObject)o;
			UniqueIdentifier uid = go.GetComponent<UniqueIdentifier>();
			if (uid == null || string.IsNullOrEmpty(uid.Id) || !seen.Add(uid.Id)) continue;
			Transform t = go.transform;
			UniqueIdentifier parentUid = t.parent != null ? t.parent.GetComponent<UniqueIdentifier>() : null;
			level.Objects.Add(new StoredObject
			{
				Id = uid.Id,
				Name = go.name,
				Active = go.activeSelf,
				HasParent = t.parent != null,
				ParentId = parentUid != null ? parentUid.Id : null,
				LocalPosition = t.localPosition,
				LocalRotation = t.localRotation,
				LocalScale = t.localScale,
				Components = StoreComponents(go),
			});
		}
		return Encoding.UTF8.GetBytes(Serialization.UnitySerializer.JSONSerialize(level));
	}

	static List<StoredComponent> StoreComponents(GameObject go)
	{
		List<StoredComponent> stored = new List<StoredComponent>();
		foreach (Component c in go.GetComponents<Component>())
			if (!(c is Transform))
				stored.Add(new StoredComponent { Type = c.GetType().AssemblyQualifiedName, Data = c is MonoBehaviour ? Serialization.UnitySerializer.JSONSerialize(c) : null });
		return stored;
	}

	/// <summary>Gives each stored component its saved fields back, adding the ones the object lacks.</summary>
	static void RestoreComponents(GameObject go, List<StoredComponent> stored)
	{
		if (stored == null) return;
		Dictionary<Type, int> seen = new Dictionary<Type, int>();
		foreach (StoredComponent s in stored)
		{
			Type type = s.Type != null ? Type.GetType(s.Type) : null;
			if (type == null) continue;
			int n;
			seen.TryGetValue(type, out n);
			seen[type] = n + 1;
			Component[] present = go.GetComponents(type);
			Component c = n < present.Length ? present[n] : go.AddComponent(type);
			if (s.Data != null) Serialization.UnitySerializer.JSONDeserializeInto(s.Data, c);
		}
	}

	/// <summary>Puts the saved names, parents, poses, active flags and components back on the objects with
	/// those Ids; a saved object that is gone is made again (its scripts wake now and start in the next
	/// frame, while IsDeserializing is still true). No object is deleted; showLoadingGUI is ignored.</summary>
	public static void LoadNow(byte[] data, bool dontDeleteExistingItems, bool showLoadingGUI)
	{
		if (data == null || data.Length == 0)
		{
			Debug.LogWarning("LevelSerializer: no data to load");
			return;
		}
		StoredLevel level = Serialization.UnitySerializer.JSONDeserialize<StoredLevel>(Encoding.UTF8.GetString(data));
		if (level == null || level.Objects == null) return;

		loading = true;
		try
		{
			Dictionary<string, UniqueIdentifier> byId = UniqueIdentifier.AllById();
			List<KeyValuePair<StoredObject, GameObject>> found = new List<KeyValuePair<StoredObject, GameObject>>();
			foreach (StoredObject s in level.Objects)
			{
				UniqueIdentifier uid;
				if (s == null || s.Id == null) continue;
				if (!byId.TryGetValue(s.Id, out uid))
				{
					GameObject made = new GameObject(s.Name ?? "New Game Object");
					RestoreComponents(made, s.Components);
					uid = made.GetComponent<UniqueIdentifier>();
					if (uid == null) continue;
					byId[s.Id] = uid;
				}
				found.Add(new KeyValuePair<StoredObject, GameObject>(s, uid.gameObject));
			}
			foreach (KeyValuePair<StoredObject, GameObject> e in found)
			{
				Transform t = e.Value.transform;
				UniqueIdentifier parent;
				if (!e.Key.HasParent) t.parent = null;
				else if (e.Key.ParentId != null && byId.TryGetValue(e.Key.ParentId, out parent) && t.parent != parent.transform) t.parent = parent.transform;
			}
			foreach (KeyValuePair<StoredObject, GameObject> e in found)
			{
				Transform t = e.Value.transform;
				t.localPosition = e.Key.LocalPosition;
				t.localRotation = e.Key.LocalRotation;
				t.localScale = e.Key.LocalScale;
				if (e.Key.Name != null) e.Value.name = e.Key.Name;
				RestoreComponents(e.Value, e.Key.Components);
			}
			foreach (KeyValuePair<StoredObject, GameObject> e in found) e.Value.SetActive(e.Key.Active);
		}
		finally
		{
			loading = false;
			loadFrame = Time.frameCount;
		}
	}
}

/// <summary>Gives an object a lasting Id for LevelSerializer.</summary>
public class UniqueIdentifier : MonoBehaviour
{
	static readonly List<UniqueIdentifier> awoken = new List<UniqueIdentifier>();

	public string Id = string.Empty;

	public bool IsDeserializing { get { return LevelSerializer.IsDeserializing; } }

	void Awake()
	{
		if (string.IsNullOrEmpty(Id) || IdTakenInScene()) Id = Guid.NewGuid().ToString();
		awoken.Add(this);
	}

	void OnDestroy() { awoken.Remove(this); }

	bool IdTakenInScene()
	{
		foreach (UnityEngine.Object o in FindObjectsOfType(typeof(GameObject)))
			foreach (UniqueIdentifier other in ((GameObject)o).GetComponents<UniqueIdentifier>())
				if (other != this && other.Id == Id) return true;
		return false;
	}

	/// <summary>Identified objects by Id: those under active scene objects (inactive ones included) first,
	/// then any other awoken one that still exists.</summary>
	internal static Dictionary<string, UniqueIdentifier> AllById()
	{
		Dictionary<string, UniqueIdentifier> byId = new Dictionary<string, UniqueIdentifier>();
		foreach (UnityEngine.Object o in FindObjectsOfType(typeof(GameObject)))
			foreach (UniqueIdentifier u in ((GameObject)o).GetComponentsInChildren<UniqueIdentifier>(true))
				if (!string.IsNullOrEmpty(u.Id) && !byId.ContainsKey(u.Id)) byId[u.Id] = u;
		awoken.RemoveAll(u => u == null);
		foreach (UniqueIdentifier u in awoken)
			if (!string.IsNullOrEmpty(u.Id) && !byId.ContainsKey(u.Id)) byId[u.Id] = u;
		return byId;
	}
}

/// <summary>The plug-in's MonoBehaviour base class.</summary>
public class MonoBehaviourEx : MonoBehaviour
{
}

/// <summary>Registers the (component type, return type) pairs whose methods may be saved as delegates.</summary>
public static class DelegateSupport
{
	public static readonly List<KeyValuePair<Type, Type>> RegisteredFunctionTypes = new List<KeyValuePair<Type, Type>>();

	public static void RegisterFunctionType<TType, TReturn>()
	{
		KeyValuePair<Type, Type> pair = new KeyValuePair<Type, Type>(typeof(TType), typeof(TReturn));
		if (!RegisteredFunctionTypes.Contains(pair)) RegisteredFunctionTypes.Add(pair);
	}
}

public static class Radical
{
	/// <summary>Activates every child of t, and their children, recursively.</summary>
	public static void ActivateChildren(Transform t)
	{
		if (t == null) return;
		foreach (Transform child in t)
		{
			child.gameObject.SetActive(true);
			ActivateChildren(child);
		}
	}
}
