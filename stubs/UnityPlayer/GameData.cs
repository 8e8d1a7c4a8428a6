// Stand-in for the Unity player: reads src/GameData.json, the values Unity's inspector holds, and
// hands them to the components of the boot scene as Unity's scene deserialisation would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace UnityPlayer
{
	public static class GameData
	{
		static JObject root;

		public static void Load()
		{
			if (root == null) root = JObject.Parse(File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "GameData.json")));
			foreach (JObject q in root["quests"]) PixelCrushers.DialogueSystem.QuestLog.AddQuest((string)q["name"], (string)q["description"]);
		}

		/// <summary>Fills a fresh object of the given section ("database", "inputs", ...), resolving asset fields by resource path.</summary>
		public static T Get<T>(string section) where T : new()
		{
			T value = new T();
			JsonSerializer.Create(Settings).Populate(root[section].CreateReader(), value);
			return value;
		}

		/// <summary>A value typed as JSON in a command: its strings go through the command's plain parsing.</summary>
		public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, Settings); }

		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Converters = { new StringEnumConverter(), new AssetConverter() }
		};

		class FieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) members.Add(f);
				return members;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		class AssetConverter : JsonConverter
		{
			public override bool CanConvert(Type t) { return typeof(UnityEngine.Object).IsAssignableFrom(t) || t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Color); }
			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
			{
				return reader.TokenType == JsonToken.String ? Session.Parse(t, (string)reader.Value) : JToken.Load(reader).ToObject(t);
			}
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { writer.WriteNull(); }
		}
	}
}
