using UnityEngine;
using System.Collections;
using SparkleGame;
using PixelCrushers.DialogueSystem;

public class CheckForceUnlock : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		// Waits two frames so the game data and quest state are loaded before they are read.
		yield return 0; // Here to avoid not loading gamecontext yet
		yield return 0;
		CheckQuests();
	}

	public void CheckQuests(){

		string strLevelsQuests = string.Empty;
		string strLevelsQuests_names = string.Empty;

		foreach(levelInfo level in SparkleData.instance.data.levels){
			strLevelsQuests += level.associatedQuests+"|";
			string[] list = level.associatedQuests.Split("|"[0]);
			for(int i = 0; i < list.Length; i++){
				// Adds one name entry per quest, so pullLevelQuests_names lines up index by index
				// with the quests.
				strLevelsQuests_names += level.info.Name.value[0]+"|";
			}
		}
		
		string[] pullLevelQuests = strLevelsQuests.Split("|"[0]);
		string[] pullLevelQuests_names = strLevelsQuests_names.Split("|"[0]);
		
		foreach(string quest in pullLevelQuests){
			// Empty entries, from levels without quests and the trailing '|', are skipped.
			if(quest == string.Empty){
				continue;
			}

			QuestState state = QuestLog.GetQuestState(quest);

			if(state == QuestState.Success){
				if(quest == "River Tenants"){
					ForceUnlockLastLevel();
				}
			}
		}
	}

	public void ForceUnlockLastLevel(){
		Debug.Log("FORCE UNLOCK");
		// Switch 15 is always set to 2, while the last level unlocks only if switch 16 is already
		// 2.
		SparkleGameManager.instance.currentGameBlock.currentBlockSwitches[15].intValue = 2; // Collectable dialogue check
		if(SparkleGameManager.instance.currentGameBlock.currentBlockSwitches[16].intValue == 2){
			// Level 9 goes in the list once, however often this runs.
			if(!SparkleGameManager.instance.currentGameBlock.unlockedLevels.Contains(9))
				SparkleGameManager.instance.currentGameBlock.unlockedLevels.Add(9); // Finally unlocking last level
			foreach(updateWorldLevelButtonIcon u in SparkleGameManager.instance.uwlbi){
				u.updateWorldLevelIcon();
			}
			SparkleCommunityManager.instance.unlockAchivement(12);
		}
	}
}
