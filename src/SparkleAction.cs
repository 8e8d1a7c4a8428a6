/*
 * Serializable data for one named action: a trigger, a list of actionKey steps, a playing flag,
 * and optional switch, quest, dialogue and failure fields. The class holds no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;

[System.Serializable]
public class sparkleAction
{
	public string name = "Unnamed Action";
	public List<actionKey> keys = new List<actionKey>();
	public actionTrigger trigger = actionTrigger.OnStart;
	public bool isPlaying;
	public bool switchCondition = false;
	public switchTestType _conditionType;
	public int switchIDCondition = 0;
	public int switchIDValue = 0;
	public bool questCondition = false;
	public string questName = "Quest name";
	public QuestState questState = QuestState.Unassigned;
	public string dialogueConditionName = string.Empty;
	public string failureConditionCall = string.Empty;
	public bool affectsImmuneSkill = true;

}
