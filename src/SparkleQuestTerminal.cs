/*
 * A trigger zone that runs a quest action when the main player, at or above
 * playerLevelRequirement, enters or leaves it, as _interactionType selects. The action, picked by
 * _type, starts a conversation, activates a quest or fails it, all keyed by databaseStringKey. An
 * optional condition quest must first be in the _questMustBe state. Messages appear as Dialogue
 * System alerts for five seconds.
 */
using UnityEngine;

using PixelCrushers.DialogueSystem;
using SparkleGame;

[System.Serializable]
public class SparkleQuestTerminal : MonoBehaviour 
{
	public int playerLevelRequirement = 0;
	
	public questTerminalType _type;
	
	public questTerminalInteractionType _interactionType;
	
	public string databaseStringKey = string.Empty;
	
	/// <summary>
	/// The required state of conditionQuestName; it is read only when that name is set.
	/// </summary>
	public PixelCrushers.DialogueSystem.QuestState _questMustBe = PixelCrushers.DialogueSystem.QuestState.Unassigned;
	
	public string conditionQuestName = string.Empty;
	
	void execute (bool runAction, string msg)
	{
		
		// With runAction false, no quest action runs and only msg is shown.
		if(runAction == true)
		{
			// start conversation
			if(_type == questTerminalType.Talk)
			{
				StartCoroutine(screenFader.instance.blinkScreen(Color.white, 0.1f, 1f));
		
				Utilities.startConversation(databaseStringKey);
			}
			
			// assign new quest
			else if(_type == questTerminalType.GiveQuest)
			{
				// Both quest actions show an alert and then set the state of the quest named by
				// databaseStringKey.
				DialogueManager.ShowAlert("Mission: " + databaseStringKey, 5f);
				PixelCrushers.DialogueSystem.QuestLog.SetQuestState(databaseStringKey, PixelCrushers.DialogueSystem.QuestState.Active);
			}
			// abandon quest
			else if(_type == questTerminalType.AbandonQuest)
			{
				DialogueManager.ShowAlert("Failure: " + databaseStringKey, 5f);
				PixelCrushers.DialogueSystem.QuestLog.SetQuestState(databaseStringKey, PixelCrushers.DialogueSystem.QuestState.Failure);
			}
		}
		if(msg != string.Empty)
		{
			DialogueManager.ShowAlert(msg, 5f);
		}
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if(other.tag == "Player" && SparkleGameManager.instance.currentGameBlock.player.level >= playerLevelRequirement)
		{
			if(_interactionType == questTerminalInteractionType.OnTriggerEnter)
			{
				interact();
			}
		}
		else if(other.tag == "Player" && SparkleGameManager.instance.currentGameBlock.player.level < playerLevelRequirement)
		{
			// The level message is shown on entry, whatever the interaction type.
			execute(false, "You need to be at level " + playerLevelRequirement + " to take this quest.");
		}
	}
	
	/// <summary>
	/// What the terminal does when the player reaches it, on entry or on exit as set.
	/// </summary>
	void interact()
	{
		if(conditionQuestName != string.Empty)
		{
			QuestState state = PixelCrushers.DialogueSystem.QuestLog.GetQuestState(conditionQuestName);
			// The action runs only when the condition quest is in the required state. When
			// Unassigned is required but the quest is active, a message is shown instead; any
			// other mismatch does nothing.
			if(_questMustBe == state)
			{
				execute(true, string.Empty);	
			}
			else if(_questMustBe == QuestState.Unassigned && state == QuestState.Active)
			{
				execute(false, "Quest Already Active");
			}
		}
		else
		{
			execute(true, string.Empty);	
		}
	}
	
	void OnTriggerExit(Collider other) 
	{
		if(other.tag == "Player" && _interactionType == questTerminalInteractionType.OnTriggerExit ) 
		{
			// The too-low-level message was already shown when the player entered.
			if(SparkleGameManager.instance.currentGameBlock.player.level >= playerLevelRequirement)
			{
				interact();
			}
		}
	}
	
}
