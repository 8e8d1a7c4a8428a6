/*
 * Runs chains of action keys stored in actions. Each chain is started either by a trigger on this
 * object (a "Player"-tagged collider entering or leaving, enable, disable, start, or a matching
 * dialogue starting or ending) or by name through call. Every start passes through validateAction,
 * which checks the chain's conditions and then either starts run or sends the chain's failure
 * call. run steps through the keys one per frame, holding while the game is paused, and sends each
 * key to the quest log, sound player, game manager, community manager or a scene object according
 * to its group and subtype.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using SparkleGame;

[System.Serializable]
public class SparkleActionManager : MonoBehaviour 
{
	
	/// <summary>
	/// A chain's position in this list is its ID. validateAction and run index into it directly,
	/// and the trigger handlers get that index back with IndexOf.
	/// </summary>
	public List<sparkleAction> actions = new List<sparkleAction>();
	

	/// <summary>
	/// All three checks must pass for the chain to run. An unset quest or switch condition counts
	/// as passed, and the immune check starts as passed and can only fail.
	/// </summary>
	void  validateAction ( int ID  ){

		sparkleAction _a = actions[ID];
		
		//setup our local checks
		bool _questOk = false;
		bool _switchOk = false;
		bool _immuneOk = true;
		
		//check for sparkle conditions
		if(_a.questCondition){
			// The quest condition needs an exact match with the stored state.
			QuestState _currentQuestState = QuestLog.GetQuestState(_a.questName);
			if(_currentQuestState == _a.questState){
				_questOk = true;
			}
		}
		else{
			_questOk = true;
		}
		
		if(_a.switchCondition ){
		
			// The switch is read by index from the current game block, so switchIDCondition must
			// be a valid index there.
			int _currentSwitchValue = SparkleGameManager.instance.currentGameBlock.currentBlockSwitches[_a.switchIDCondition].intValue;
			
			// The comparison reads from the stored value's side. Less passes when the switch is
			// below switchIDValue: stored 5 and current 3 gives 5 > 3, which passes. Higher passes
			// when the switch is above it, for example current 7. Equal values pass only Equals.
			if(_a._conditionType==switchTestType.Equals && _a.switchIDValue == _currentSwitchValue){
				_switchOk = true;
			}
			if(_a._conditionType==switchTestType.Less && _a.switchIDValue > _currentSwitchValue){
				_switchOk = true;
			}
			if(_a._conditionType==switchTestType.Higher && _a.switchIDValue < _currentSwitchValue){
				_switchOk = true;
			}
			
		}
		else{
			_switchOk = true;
		}
		
		
		//run a few global checks
		
		if(!_a.affectsImmuneSkill && SparkleController.currentPlayer.GetComponent<SparklePlayer>().isUnderImmuneSkill){
			// This is reached only for chains not flagged affectsImmuneSkill. Such chains are
			// blocked while the player's immune skill is active.
			_immuneOk = false;
			Debug.Log("Player is under Immune Skill - aborting action!");
		}
		
		//finish up
		
		if(_questOk && _switchOk && _immuneOk){
			// A chain set off by OnDisable plays on the game manager, as this object is inactive.
			(gameObject.activeInHierarchy ? this : (MonoBehaviour)SparkleGameManager.instance).StartCoroutine(run(ID));
		}
		else if (_a.failureConditionCall!=string.Empty){
			// The message goes to the components on this object, so this component's call
			// validates the chain with that name. Nothing is sent when failureConditionCall is
			// empty.
			transform.SendMessage("call", _a.failureConditionCall);
		}
		
	}

	/// <summary>
	/// Each key's group picks a block below, and its subtype picks the operation. The shared text,
	/// float, int, bool, vector and color fields mean different things for each operation.
	/// </summary>
	IEnumerator run(int ID){
		
		// A chain already playing is not restarted, so a second trigger during playback is dropped
		// rather than queued. A chain with no keys has nothing to play.
		if(actions[ID].isPlaying || actions[ID].keys.Count == 0){
			yield break;
		}
		else{
			actions[ID].isPlaying = true;
		}
		
		sparkleAction _a = actions[ID];
		int _currentKey = 0;

		// The loop ends only at the break for a missing object or at the yield break after the
		// last key.
		while(true){
			
			//do our global chain pause
			while(SparkleGameManager.instance.isGamePaused){
				yield return null;
			}
			
			if(_a.keys[_currentKey]._group == actionKeyGroup.wait){
				// This waits floatVariable seconds of scaled game time before this iteration goes
				// on to the other group checks.
				yield return new WaitForSeconds(_a.keys[_currentKey].floatVariable);
			}
			
			if(_a.keys[_currentKey]._group == actionKeyGroup.Object){

				if(_a.keys[_currentKey].objectToOperate == null){
					Debug.LogWarning("You are trying to run Action of type Object where object is Missing!");
					// Stops the chain and clears isPlaying, so it can be started again.
					actions[ID].isPlaying = false;
					break;
				}
				
				if(_a.keys[_currentKey]._objectGroupType == gameObjectKeyType.destroy){
					Destroy(_a.keys[_currentKey].objectToOperate);
				}
				
				if(_a.keys[_currentKey]._objectGroupType == gameObjectKeyType.disable){
					_a.keys[_currentKey].objectToOperate.SetActive(false);
				}

				if(_a.keys[_currentKey]._objectGroupType == gameObjectKeyType.enable){
					_a.keys[_currentKey].objectToOperate.SetActive(true);
				}
				
				if(_a.keys[_currentKey]._objectGroupType == gameObjectKeyType.instantiate){
					// The copy is placed at this object's position and rotation, not the target's.
					Instantiate(_a.keys[_currentKey].objectToOperate, transform.position, transform.rotation);
				}
				
			}
			
			if(_a.keys[_currentKey]._group == actionKeyGroup.mecanim){
				Animator _animator = _a.keys[_currentKey].objectToOperate.GetComponent<Animator>();
				if(_a.keys[_currentKey]._mecanimGroupType == mecanimKeyType.play){
					// This cross-fades the target's Animator into the state named by textVariable
					// over a normalized transition time of floatVariable.
					_animator.CrossFade(_a.keys[_currentKey].textVariable, _a.keys[_currentKey].floatVariable);
				}
			}

			
			if(_a.keys[_currentKey]._group == actionKeyGroup.audio){
				if(_a.keys[_currentKey]._audioGroupType == audioKeyType.stopSFX){
					soundPlayer.instance.stopSound(_a.keys[_currentKey].audioClipToOperate);
				}
				if(_a.keys[_currentKey]._audioGroupType == audioKeyType.playSFX){
					soundPlayer.instance.playSound(_a.keys[_currentKey].audioClipToOperate, soundPlayer.instance.defaultSettings, Vector3.zero);
				}
				if(_a.keys[_currentKey]._audioGroupType == audioKeyType.changeBGM){
					soundPlayer.instance.changeMusic(_a.keys[_currentKey].audioClipToOperate);
				}
				if(_a.keys[_currentKey]._audioGroupType == audioKeyType.restoreLevelDefaultBGM){
					// This loads "Music/" plus the background music name of the level at
					// currentLevelID from Resources.
					soundPlayer.instance.changeMusic(Resources.Load(
						"Music/"+SparkleData.instance.data.levels[SparkleGameManager.instance.currentLevelID].backgroundMusicName
					) as AudioClip);
				}
			}
			
			if(_a.keys[_currentKey]._group == actionKeyGroup.dialogueSystem){
				if(_a.keys[_currentKey]._dialogueGroupType == dialogueSystemKeyType.startConversation){
					Utilities.startConversation(_a.keys[_currentKey].textVariable);
				}
				if(_a.keys[_currentKey]._dialogueGroupType == dialogueSystemKeyType.setQuestState){
					QuestLog.SetQuestState(_a.keys[_currentKey].textVariable, _a.keys[_currentKey].questStateToSet);
				}
				if(_a.keys[_currentKey]._dialogueGroupType == dialogueSystemKeyType.showTextAlert){
					// The alert text stays up for floatVariable seconds.
					DialogueManager.ShowAlert(_a.keys[_currentKey].textVariable, _a.keys[_currentKey].floatVariable);
				}
				if(_a.keys[_currentKey]._dialogueGroupType == dialogueSystemKeyType.setQuestCurrentValue){
					SparkleQuestManager.instance.updateQuest(_a.keys[_currentKey].textVariable, _a.keys[_currentKey].intVariable);
				}
			}
			
			if(_a.keys[_currentKey]._group == actionKeyGroup.sparkleGame){
			
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.quitGame){
					SparkleGameManager.instance.quitGame(0);
				}
				
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.resetGame){
					SparkleGameManager.instance.quitToSlotMenu(0);
				}

				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.saveGame){
					saveGameManager.saveCurrentGame();
				}

				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.setAllowLayerChange){
					SparkleController.currentPlayer.canChangeLayer = _a.keys[_currentKey].boolVariable;
				}		
				
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.setPauseGame){
					// false goes through unpauseGame. true sets the game, player and world pause
					// flags directly, so the pause loop above holds this chain on its next key.
					if(!_a.keys[_currentKey].boolVariable){
						SparkleGameManager.instance.unpauseGame();
					}
					else{
						SparkleGameManager.instance.isGamePaused = _a.keys[_currentKey].boolVariable;
						SparkleGameManager.instance.isPlayerPaused = _a.keys[_currentKey].boolVariable;
						SparkleGameManager.instance.isWorldPaused = _a.keys[_currentKey].boolVariable;
					}

				}				
				
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.setPausePlayerOnly){
					SparkleGameManager.instance.isPlayerPaused = _a.keys[_currentKey].boolVariable;
				}

				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.setPauseWorldOnly){
					SparkleGameManager.instance.isWorldPaused = _a.keys[_currentKey].boolVariable;
				}				
				
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.unlockLevel){
					// The level is added only once, but every world level button icon is refreshed
					// even when it was already unlocked.
					if(!SparkleGameManager.instance.currentGameBlock.unlockedLevels.Contains(_a.keys[_currentKey].intVariable))
						SparkleGameManager.instance.currentGameBlock.unlockedLevels.Add(_a.keys[_currentKey].intVariable);
					foreach(updateWorldLevelButtonIcon u in SparkleGameManager.instance.uwlbi){
						u.updateWorldLevelIcon();
					}
				}

				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.playerUp){
					SparkleController.currentPlayer.goUp();
				}
				
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.playerDown){
					SparkleController.currentPlayer.goDown();
				}

				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.playerDamage){
					SparkleController.currentPlayer.GetComponent<SparklePlayer>().takeDamage(_a.keys[_currentKey].floatVariable);
				}
				
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.pushPlayer){
					// vector3Variable is applied as a force in AddForce's default force mode.
					SparkleController.currentPlayer.rigidbody.AddForce(_a.keys[_currentKey].vector3Variable);
				}

				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.changeLevel){

					// This pauses everything, marks the game as in menus and stores the target
					// level index. This key loads nothing itself; it only fills in and fades in
					// the confirmation window.
					SparkleGameManager.instance.isGamePaused = true;
					SparkleGameManager.instance.isPlayerPaused = true;
					SparkleGameManager.instance.isWorldPaused = true;
					SparkleGameManager.instance.isInMenus = true;
					SparkleGameManager.instance.levelToLoadIndex = _a.keys[_currentKey].intVariable;
					
					// The level name is the first entry of the target level's Name values.
					string _confirmText = "You've finished all quests in this area. \nGo to "+SparkleData.instance.data.levels[_a.keys[_currentKey].intVariable].info.Name.value[0]+"?";
					
					//go to confirm change level
					GameObject.Find("Label_confirmChangeLevel").GetComponent<UILabel>().text = _confirmText;
                    StartCoroutine (Utilities.fadeInWindow(GameObject.Find("Panel - confirmChangeLevel").GetComponent<UIPanel>(), 5f));
					
					if (SparkleSettingsManager.instance.currentSettings.useController) {
						// With controller input, the Yes button gets focus so the window can be
						// answered without a pointer.
						UICamera.currentScheme = UICamera.ControlScheme.Controller;
						UICamera.selectedObject = GameObject.Find ("Button - ConfirmYes_n");
					}					
					
				}
				
				//reinitialize radar method
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.reinitializeRadar){
					// This key now only logs.
					Debug.Log("Legace action InitRadar Called! No need to reinitialize radar anymore!");
				}
				
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.unlockAchivement){

					// intVariable is the achievement ID, and floatVariable is the progress for the
					// two progress keys below.
					SparkleCommunityManager.instance.unlockAchivement(_a.keys[_currentKey].intVariable);
				}
				
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.setAchivementProgress){

					SparkleCommunityManager.instance.setAchivementProgress(
						_a.keys[_currentKey].intVariable,_a.keys[_currentKey].floatVariable
					);
			
				}
				
				if(_a.keys[_currentKey]._sparkleGroupType == sparkleGameKeyType.updateAchivementProgress){

					SparkleCommunityManager.instance.updateAchivementProgress(
						_a.keys[_currentKey].intVariable,_a.keys[_currentKey].floatVariable
					);
				
				}
				
				
				//end sparkleGame action

			}
			
			if(_a.keys[_currentKey]._group == actionKeyGroup.callActionChain){
				// BroadcastMessage reaches objectToOperate and all its children, so every
				// component there with a call method handles the chain named textVariable.
				_a.keys[_currentKey].objectToOperate.BroadcastMessage("call", _a.keys[_currentKey].textVariable);
			}
						
			
			if(_a.keys[_currentKey]._group == actionKeyGroup.particles){
				
				ParticleSystem ps = _a.keys[_currentKey].objectToOperate.GetComponent<ParticleSystem>();
				
				//handle emission
				if(_a.keys[_currentKey]._particleGroupType == particlesKeyType.emission){
					// This sets the emission rate of the target's ParticleSystem to floatVariable.
					ps.emissionRate = _a.keys[_currentKey].floatVariable;
				}

			}
						
			//Action Keys for switches
			if(_a.keys[_currentKey]._group == actionKeyGroup.switchOperations){
				
				// intVariable picks the switch in the current block and intVariable2 is the
				// amount. For example, switch 2 at 5 with add and 3 becomes 8, and with minus and
				// 3 becomes 2.
				if(_a.keys[_currentKey]._switchGroupType == switchKeyType.minus){
					SparkleGameManager.instance.currentGameBlock.currentBlockSwitches[_a.keys[_currentKey].intVariable].intValue -= _a.keys[_currentKey].intVariable2;
				}

				if(_a.keys[_currentKey]._switchGroupType == switchKeyType.add){
					SparkleGameManager.instance.currentGameBlock.currentBlockSwitches[_a.keys[_currentKey].intVariable].intValue += _a.keys[_currentKey].intVariable2;
				}

				if(_a.keys[_currentKey]._switchGroupType == switchKeyType.set){
					SparkleGameManager.instance.currentGameBlock.currentBlockSwitches[_a.keys[_currentKey].intVariable].intValue = _a.keys[_currentKey].intVariable2;
				}
			
			}
			
			//Screen Fader Action Group
			if(_a.keys[_currentKey]._group == actionKeyGroup.ScreenFader){
			
				if(_a.keys[_currentKey]._screenFaderGroupType == screenFaderKeyType.colorBlink){
					// The blink uses floatVariable as its last argument and is started on this
					// component.
					StartCoroutine(screenFader.instance.blinkScreen(
						_a.keys[_currentKey].colorVariable,0.2f, _a.keys[_currentKey].floatVariable
					));
				}
				
			}
			
			//Transform Action Group
			if(_a.keys[_currentKey]._group == actionKeyGroup.transform){
			
				if(_a.keys[_currentKey]._transformKeyType == transformKeyType.position){
					// This sets a world position, not a local one.
					_a.keys[_currentKey].objectToOperate.transform.position = _a.keys[_currentKey].vector3Variable;
				}
				
			}
			
			_currentKey++;
			// With three keys, the index reaches 3 after the third key, 3 > 2 ends the chain and
			// clears isPlaying. Otherwise the next key waits one frame.
			if(_currentKey>_a.keys.Count-1){
				
				actions[ID].isPlaying = false;
				
				yield break;
			}
			else{
				yield return null;
			}
			
			
			
		}
		
	}
	
	//method receiver for call action
	public void  call ( string chainName  ){
		// Every chain with this name is validated, so several chains sharing a name all start.
		foreach(sparkleAction _a in actions){
			if(_a.name==chainName){
				validateAction(actions.IndexOf(_a));
			}
		}
	}

	//MonoBehaviorMethods
	void  OnTriggerEnter ( Collider other  ){
		//when player enters collider we're calling
		if(other.tag=="Player"){
			//are we the zone to trigger this ?
			foreach(sparkleAction _a in actions){
				// Only chains with this trigger react, and only to colliders tagged "Player".
				if(_a.trigger == actionTrigger.OnTriggerEnter){
					validateAction(actions.IndexOf(_a));
				}
			}
		}
	}
	
	void  OnTriggerExit ( Collider other  ){
		//when player exits collider we're calling
		if(other.tag=="Player"){
			//are we the zone to trigger this ?
			foreach(sparkleAction _a in actions){
				if(_a.trigger == actionTrigger.OnTriggerExit){
					validateAction(actions.IndexOf(_a));
				}
			}
		}
	}
	
	//enable method
	void  OnEnable (  ){
		// The object moves to layer 19 on every enable, before its OnEnable chains are validated.
		gameObject.layer = 19;
		
		foreach(sparkleAction _a in actions){
			//are we the zone to trigger this ?
			if(_a.trigger == actionTrigger.OnEnable){
				validateAction(actions.IndexOf(_a));
			}
		}
	}
	
	void  OnDisable (  ){
		
		//don't do actions if game is loading
		if(SparkleGameManager.instance.isLoading){
			// While the game is loading, OnDisable chains are skipped entirely.
			return;
		}	
			
		foreach(sparkleAction _a in actions){
			//are we the zone to trigger this ?
			if(_a.trigger == actionTrigger.OnDisable){
				validateAction(actions.IndexOf(_a));
			}
		}
	}
	
	void  OnDestroy (  ){
		
		//don't do actions if game is loading
		if(SparkleGameManager.instance.isLoading){
			return;
		}	
		
		foreach(sparkleAction _a in actions){
			//are we the zone to trigger this ?
			if(_a.trigger == actionTrigger.OnDestroy){
				// OnDestroy chains never run; each one only produces a log line.
				Debug.Log("OnDestroy actions aren't supported!");
			}
		}
	}
	
	//start method
	void  Start (  ){
		foreach(sparkleAction _a in actions){
			if(_a.trigger == actionTrigger.OnStart){
				validateAction(actions.IndexOf(_a));
			}
		}
	}	
	
	
	//conversation methods
	
	//method called when conversation starts
    public void OnConversationStart(){
		
		//check if the converation that's starting is the one assigned to our action chain
		foreach(sparkleAction _a in actions){
			if(_a.trigger == actionTrigger.OnDialogueStart){
				// A chain fires only when its dialogueConditionName equals the game manager's
				// currentDialog at that moment.
				if(_a.dialogueConditionName == SparkleGameManager.instance.currentDialog){
					validateAction(actions.IndexOf(_a));
				}
			}
		}
		
    }
	
	//method called when conversation ends
	public void OnConversationEnd(){
		
		//check if the converation that's ending is the one assigned to our action chain
		foreach(sparkleAction _a in actions){
			if(_a.trigger == actionTrigger.OnDialogueEnd){
				// This matches the same way as conversation start, against currentDialog when the
				// end is reported.
				if(_a.dialogueConditionName == SparkleGameManager.instance.currentDialog){
					validateAction(actions.IndexOf(_a));
				}
			}
		}		
		
	}		
	
}
