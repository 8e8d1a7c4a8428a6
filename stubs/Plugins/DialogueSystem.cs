// Stand-in for the Dialogue System for Unity (PixelCrushers.DialogueSystem): the Lua item table with
// its quests, the conversation state with its start/end messages, alerts, and save data.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
	public enum QuestState { Unassigned, Active, Success, Failure, Abandoned }

	public enum DatabaseResetOptions { RevertToDefault, KeepAllLoaded }

	public static class Lua
	{
		/// <summary>A value read from the item table; a missing value reads as 0, "" and false.</summary>
		public struct Result
		{
			readonly object value;

			public Result(object value) { this.value = value; }

			public int AsInt { get { return (int)AsDouble(); } }

			public string AsString
			{
				get
				{
					if (value == null) return string.Empty;
					if (value is bool) return (bool)value ? "true" : "false";
					return Convert.ToString(value, CultureInfo.InvariantCulture);
				}
			}

			double AsDouble()
			{
				if (value == null) return 0;
				if (value is bool) return (bool)value ? 1 : 0;
				if (value is string)
				{
					double d;
					return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
				}
				try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }
				catch (Exception) { return 0; }
			}

			public override string ToString() { return AsString; }
		}
	}

	/// <summary>An ordered table of items, each an ordered set of named fields.</summary>
	internal sealed class ItemTable
	{
		public readonly List<string> Order = new List<string>();
		public readonly Dictionary<string, Dictionary<string, object>> Items = new Dictionary<string, Dictionary<string, object>>();

		public Dictionary<string, object> Get(string item, bool create)
		{
			Dictionary<string, object> fields;
			if (Items.TryGetValue(item, out fields) || !create) return fields;
			fields = new Dictionary<string, object>();
			Items[item] = fields;
			Order.Add(item);
			return fields;
		}

		public void Clear() { Order.Clear(); Items.Clear(); }

		public void CopyFrom(ItemTable other)
		{
			Clear();
			foreach (string item in other.Order)
				Get(item, true);
			foreach (string item in other.Order)
				foreach (KeyValuePair<string, object> f in other.Items[item]) Items[item][f.Key] = f.Value;
		}
	}

	/// <summary>The item fields of the running game (the Lua Item[] table).</summary>
	public static class DialogueLua
	{
		internal static readonly ItemTable Current = new ItemTable();
		internal static readonly ItemTable Defaults = new ItemTable();

		public static void SetItemField(string item, string field, object value)
		{
			if (item == null || field == null) return;
			Current.Get(item, true)[field] = value;
		}

		public static Lua.Result GetItemField(string item, string field)
		{
			Dictionary<string, object> fields = item == null ? null : Current.Get(item, false);
			object value;
			if (fields == null || field == null || !fields.TryGetValue(field, out value)) return new Lua.Result(null);
			return new Lua.Result(value);
		}
	}

	/// <summary>Quests are items with a "State" field holding the lowercase state name.</summary>
	public static class QuestLog
	{
		public const string StateField = "State";
		public const string DescriptionField = "Description";

		/// <summary>Adds a quest, unassigned, with its description to both the running state and the default database.</summary>
		public static void AddQuest(string name, string description)
		{
			foreach (ItemTable table in new[] { DialogueLua.Defaults, DialogueLua.Current })
			{
				Dictionary<string, object> fields = table.Get(name, true);
				fields[StateField] = StateToString(QuestState.Unassigned);
				fields[DescriptionField] = description ?? string.Empty;
			}
		}

		public static QuestState GetQuestState(string questName)
		{
			return StringToState(DialogueLua.GetItemField(questName, StateField).AsString);
		}

		public static void SetQuestState(string questName, QuestState state)
		{
			DialogueLua.SetItemField(questName, StateField, StateToString(state));
		}

		/// <summary>The names of all items that have a State field, in the order they were added.</summary>
		public static string[] GetAllQuests()
		{
			List<string> names = new List<string>();
			foreach (string item in DialogueLua.Current.Order)
				if (DialogueLua.Current.Items[item].ContainsKey(StateField)) names.Add(item);
			return names.ToArray();
		}

		public static string StateToString(QuestState state) { return state.ToString().ToLowerInvariant(); }

		public static QuestState StringToState(string s)
		{
			QuestState state;
			if (!string.IsNullOrEmpty(s) && Enum.TryParse(s, true, out state) && Enum.IsDefined(typeof(QuestState), state)) return state;
			return QuestState.Unassigned;
		}
	}

	public static class DialogueManager
	{
		public static bool IsConversationActive { get; private set; }
		public static string CurrentConversation { get; private set; }
		public static string LastConversationStarted { get; private set; }
		public static string LastAlert { get; private set; }
		public static float LastAlertDuration { get; private set; }

		static DialogueManager() { ClearConversationState(); }

		static void ClearConversationState()
		{
			IsConversationActive = false;
			CurrentConversation = string.Empty;
			LastConversationStarted = string.Empty;
			LastAlert = string.Empty;
			LastAlertDuration = 0;
		}

		/// <summary>Fresh run: forgets the default database, the item state, the conversation and the last alert.</summary>
		public static void ResetAll()
		{
			DialogueLua.Defaults.Clear();
			DialogueLua.Current.Clear();
			ClearConversationState();
		}

		/// <summary>Starts a conversation unless one is already running; every active object gets OnConversationStart.</summary>
		public static void StartConversation(string title)
		{
			if (IsConversationActive)
			{
				Debug.LogWarning("Dialogue System: not starting '" + title + "', '" + CurrentConversation + "' is still active");
				return;
			}
			IsConversationActive = true;
			CurrentConversation = title ?? string.Empty;
			LastConversationStarted = CurrentConversation;
			Broadcast("OnConversationStart");
		}

		/// <summary>Ends the running conversation; every active object gets OnConversationEnd.</summary>
		public static void StopConversation()
		{
			if (!IsConversationActive) return;
			IsConversationActive = false;
			CurrentConversation = string.Empty;
			Broadcast("OnConversationEnd");
		}

		public static void ShowAlert(string message, float duration)
		{
			LastAlert = message ?? string.Empty;
			LastAlertDuration = duration;
			Debug.Log("Alert: " + message);
		}

		static void Broadcast(string message)
		{
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			{
				GameObject go = (GameObject)o;
				if (go) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>The dialogue UI's continue button: a click (NGUI's OnClick message) ends the running conversation.</summary>
	public class ContinueButton : MonoBehaviour
	{
		public void OnClick()
		{
			if (DialogueManager.IsConversationActive) DialogueManager.StopConversation();
		}
	}

	/// <summary>Saves and restores all item fields (quest states included) as a JSON string.</summary>
	public static class PersistentDataManager
	{
		sealed class SavedItem
		{
			public string Name;
			public Dictionary<string, object> Fields;
		}

		public static string GetSaveData()
		{
			List<SavedItem> items = new List<SavedItem>();
			foreach (string item in DialogueLua.Current.Order)
				items.Add(new SavedItem { Name = item, Fields = new Dictionary<string, object>(DialogueLua.Current.Items[item]) });
			return JsonConvert.SerializeObject(items);
		}

		/// <summary>
		/// RevertToDefault first puts back the default database; then the saved fields are applied.
		/// An empty or null string only does the reset.
		/// </summary>
		public static void ApplySaveData(string data, DatabaseResetOptions databaseResetOptions = DatabaseResetOptions.RevertToDefault)
		{
			if (databaseResetOptions == DatabaseResetOptions.RevertToDefault) DialogueLua.Current.CopyFrom(DialogueLua.Defaults);
			if (string.IsNullOrEmpty(data)) return;
			List<SavedItem> items;
			try { items = JsonConvert.DeserializeObject<List<SavedItem>>(data); }
			catch (JsonException e)
			{
				Debug.LogError("Dialogue System: save data could not be read: " + e.Message);
				return;
			}
			if (items == null) return;
			foreach (SavedItem item in items)
			{
				if (item == null || item.Name == null) continue;
				Dictionary<string, object> fields = DialogueLua.Current.Get(item.Name, true);
				if (item.Fields == null) continue;
				foreach (KeyValuePair<string, object> f in item.Fields) fields[f.Key] = f.Value;
			}
		}
	}
}
