/*
 * Shows quest progress from the Dialogue System's QuestLog, keeping each quest's counter in its
 * Lua item field ValueCurrent. initialize builds the on-screen list for one level from that
 * level's '|'-separated associatedQuests, filling a scene template first and cloning it for
 * further rows. updateQuest adds to a counter and rebuilds the list for the last level shown.
 * showMenuQuestLog builds the menu log across all levels, and resetCurrentValues zeroes the
 * counters of active quests. Start publishes the component as the static instance.
 */
using UnityEngine;
using System.Collections.Generic;
  
using PixelCrushers.DialogueSystem;
using SparkleGame;

/// <summary>
/// Holds the widgets of one quest row: its root object, anchor, title and progress labels, and
/// separator sprite.
/// </summary>
[System.Serializable]
public class uiQuestObject
{
	public GameObject root = null;
	public UIAnchor anchor = null;
	public UILabel title = null;
	public UILabel progress = null;
	public UISprite sprite = null;
}

public class SparkleQuestManager : MonoBehaviour 
{
	public static SparkleQuestManager instance;
	string[] currentQuestsNames;
	
	GameObject panelRoot;
	
	List<uiQuestObject> questUIs = new List<uiQuestObject>();
	
	/// <summary>
	/// Last valid level passed to initialize; it stays -1 until then, and initialize uses it when
	/// given -1.
	/// </summary>
	int latestLVLID = -1;
	
	
	/// <summary>
	/// Clones made by showMenuQuestLog, destroyed at its next call; the scene template is never
	/// added.
	/// </summary>
	List<GameObject> temporaryQuestLogEntries = new List<GameObject>();
	
	
	
	void Start () 
	{
		instance = this;
	}
	
	
	// use before starting new game
	public void resetCurrentValues()
	{
		
		string[] allQ = PixelCrushers.DialogueSystem.QuestLog.GetAllQuests();
		foreach(string q in allQ)
		{
			PixelCrushers.DialogueSystem.QuestState state = PixelCrushers.DialogueSystem.QuestLog.GetQuestState(q);
			// Only active quests are reset; succeeded and other quests keep their counters.
			if(state == QuestState.Active)
			{
				DialogueLua.SetItemField (q, "ValueCurrent", 0);
			}
		}
	}
	
	public void initialize(int lvlID)
	{
		
		// A value of -1 means rebuild the last level shown.
		if(lvlID == -1)
		{
			lvlID = latestLVLID;
		}
		else
		{
			latestLVLID = lvlID;
		}
		if(lvlID < 0)
		{
			Debug.LogWarning("Wrong lvlID - can't display On Screen Quest Log!");
			return;
		}
		panelRoot = GameObject.Find("Panel - GUI");
		
		// destroy previously used UI for quest log
		for(int n=1;n<questUIs.Count;n++)
		{
			// Index 0 is the scene template, so only the clones from index 1 on are destroyed.
			Destroy(questUIs[n].root);
		}
		
		// assign only first slot from QuestUI's pool - there is template UI placed in scene so there is no need to instantiate it again
		GameObject firstUI = GameObject.Find("Window_quest_");
		uiQuestObject templateEntry = new uiQuestObject();
		templateEntry.root = firstUI;
		templateEntry.anchor = firstUI.GetComponent("UIAnchor") as UIAnchor;
		templateEntry.title = (firstUI.transform.Find("Quest_label").gameObject.GetComponent("UILabel") as UILabel);
		templateEntry.progress = (firstUI.transform.Find("Quest_progress").gameObject.GetComponent("UILabel") as UILabel);
		templateEntry.sprite = (firstUI.transform.Find("questSeparator").gameObject.GetComponent("UISprite") as UISprite);
		
		// Emptying the title marks the template as free; the loop below fills it with the first
		// shown quest.
		templateEntry.title.text = string.Empty;
		templateEntry.progress.text = string.Empty;
		templateEntry.sprite.color = new Color(1f, 1f, 1f, 0f);
		
		
		// clean up remaining items in questUIs list
		questUIs.Clear();
		// add template UI
		questUIs.Add(templateEntry);
		
		string questsPicker = SparkleData.instance.data.levels[lvlID].associatedQuests;
		currentQuestsNames =  questsPicker.Split('|');
		
		// list the level's active and succeeded quests with their current value: the template
		// holds the first, each further one gets a copy placed below it
		float shiftY = 0f;
		foreach(string questName in currentQuestsNames)
		{
			QuestState state = PixelCrushers.DialogueSystem.QuestLog.GetQuestState(questName);
			// Only active and succeeded quests are listed.
			if(state != QuestState.Active && state != QuestState.Success)
				continue;
			uiQuestObject entry = templateEntry;
			if(templateEntry.title.text != string.Empty)
			{
				GameObject copy = Instantiate(firstUI, firstUI.transform.position, firstUI.transform.rotation) as GameObject;
				copy.transform.parent = firstUI.transform.parent;
				copy.transform.localScale = Vector3.one;
				// Each clone sits 40 units below the previous one: the second row at -40, the
				// third at -80.
				shiftY -= 40f;
				copy.transform.localPosition = firstUI.transform.localPosition + new Vector3(0f, shiftY, 0f);
				entry = new uiQuestObject();
				entry.root = copy;
				entry.anchor = copy.GetComponent<UIAnchor>();
				entry.title = copy.transform.Find("Quest_label").GetComponent<UILabel>();
				entry.progress = copy.transform.Find("Quest_progress").GetComponent<UILabel>();
				entry.sprite = copy.transform.Find("questSeparator").GetComponent<UISprite>();
				questUIs.Add(entry);
			}
			entry.title.text = questName;
			// Succeeded quests are greyed.
			entry.title.color = state == QuestState.Success ? Color.gray : Color.white;
			entry.progress.text = "" + DialogueLua.GetItemField(questName, "ValueCurrent").AsInt;
			entry.sprite.color = new Color(1f, 1f, 1f, 1f);
		}
	}
	
	public void updateQuest(string questName, int value)
	{
		int itemValueCurrent = DialogueLua.GetItemField(questName, "ValueCurrent").AsInt;

		itemValueCurrent += value;
		DialogueLua.SetItemField (questName, "ValueCurrent", itemValueCurrent);
		
		// Rebuilds the list for the last level; e.g. ValueCurrent 3 plus value 2 stores and shows
		// 5.
		initialize(-1);
	}
	
	public void showMenuQuestLog()
	{
	
		foreach(GameObject go in temporaryQuestLogEntries)
		{
			Destroy(go);
		}
		temporaryQuestLogEntries.Clear();
		string questsPicker = string.Empty;
		string levelPicker = string.Empty;
		foreach(levelInfo lvl in SparkleData.instance.data.levels)
		{
			// Each level adds a trailing '|', so the joined string ends in an empty entry; the
			// loop below skips empty names.
			questsPicker += lvl.associatedQuests + '|';
			string[] ql = lvl.associatedQuests.Split('|');
			for(int y=0;y<ql.Length;y++)
			{
				// One level name is added per quest slot, so the two lists line up by index. E.g.
				// level A with q1|q2 and level B with q3 give q1|q2|q3| and A|A|B|.
				levelPicker += lvl.info.Name.value[0] + '|';
			}
		}
		
		string[] currentQuestsNames =  questsPicker.Split('|');
		string[] currentLevelNames =  levelPicker.Split('|');
		GameObject questTemplate = GameObject.Find("Window_questLog");
		GameObject questParent = GameObject.Find("QuestLog_scrollView");
		int shiftY = 0;
		int n = -1;
		foreach(string q in currentQuestsNames)
		{
			// n advances for every slot, skipped ones included, so it stays aligned with
			// currentLevelNames.
			n++;
			// crutch for the pipes of levels without quests and the trailing one in questPicker
			if(q == string.Empty)
				 continue;
				
			QuestState state = PixelCrushers.DialogueSystem.QuestLog.GetQuestState(q);
			if(state == QuestState.Active || state == QuestState.Success)
			{
				
				// Only the first shown quest reuses the scene template; every other shown quest
				// gets a clone.
				if(shiftY == 0)
				{
					(questTemplate.transform.Find("Quest_label").gameObject.GetComponent("UILabel") as UILabel).text = currentLevelNames[n] + " : " + q;
					(questTemplate.transform.Find("Quest_state").gameObject.GetComponent("UILabel") as UILabel).text = DialogueLua.GetItemField(q, "Description").AsString;
					// Succeeded quests are greyed and show the success sprite; other quests are
					// white with the sprite hidden.
					if(state == QuestState.Success)
					{
						(questTemplate.transform.Find("Quest_label").gameObject.GetComponent("UILabel") as UILabel).color = Color.gray ;
						(questTemplate.transform.Find("Quest_state").gameObject.GetComponent("UILabel") as UILabel).color = Color.gray ;
						
						(questTemplate.transform.Find("successSprite").gameObject.GetComponent("UISprite") as UISprite).color = new Color(1f, 1f, 1f, 1f);
					}
					else
					{
						(questTemplate.transform.Find("Quest_label").gameObject.GetComponent("UILabel") as UILabel).color = Color.white;
						(questTemplate.transform.Find("Quest_state").gameObject.GetComponent("UILabel") as UILabel).color = Color.white ;
						
						(questTemplate.transform.Find("successSprite").gameObject.GetComponent("UISprite") as UISprite).color = new Color(1f, 1f, 1f, 0f);
					}
					(questTemplate.transform.Find("separator").gameObject.GetComponent("UISprite") as UISprite).alpha = 0.5f;
				}
				else
				{
					GameObject questEntry = Instantiate(questTemplate, questTemplate.transform.position, questTemplate.transform.rotation) as GameObject;
					questEntry.transform.parent = questParent.transform;
					questEntry.transform.localScale = Vector3.one;
					// Clones are placed 150 units apart below the template: -150, -300 and so on.
					questEntry.transform.localPosition = questTemplate.transform.localPosition + new Vector3(0f,shiftY,0f);
					(questEntry.transform.Find("Quest_label").gameObject.GetComponent("UILabel") as UILabel).text = currentLevelNames[n] + " : " + q;
					(questEntry.transform.Find("Quest_state").gameObject.GetComponent("UILabel") as UILabel).text = DialogueLua.GetItemField(q, "Description").AsString;
					
					// Only clones are tracked, so the next call destroys them and reuses the
					// template.
					temporaryQuestLogEntries.Add(questEntry);
					
					if(state == QuestState.Success)
					{
						(questEntry.transform.Find("Quest_label").gameObject.GetComponent("UILabel") as UILabel).color = Color.gray ;
						(questEntry.transform.Find("Quest_state").gameObject.GetComponent("UILabel") as UILabel).color = Color.gray ;
						
						(questEntry.transform.Find("successSprite").gameObject.GetComponent("UISprite") as UISprite).color = new Color(1f, 1f, 1f, 1f);
					}
					else
					{
						(questEntry.transform.Find("Quest_label").gameObject.GetComponent("UILabel") as UILabel).color = Color.white;
						(questEntry.transform.Find("Quest_state").gameObject.GetComponent("UILabel") as UILabel).color = Color.white ;
						
						(questEntry.transform.Find("successSprite").gameObject.GetComponent("UISprite") as UISprite).color = new Color(1f, 1f, 1f, 0f);
					}
					(questEntry.transform.Find("separator").gameObject.GetComponent("UISprite") as UISprite).alpha = 0.5f;
				}
				shiftY-=150;
			}
		}
	}
}
