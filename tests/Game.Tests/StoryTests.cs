/*
 * Checks quests, action chains, conversations and achievements through GameRun. Quest terminals
 * and action zones are built at runtime around the player, and the tests read back block switches,
 * Dialogue System quest states and Lua fields, log lines and UI widgets. Terminal uses console
 * commands and switches each terminal off after it fires. Zone, Chain, SetSwitch and Wait build
 * sparkleAction data directly in code. Many chains are started by name with "call Zone call
 * <name>" instead of by a trigger.
 */
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Quests, action chains, conversations, achievements.</summary>
	public class StoryTests
	{
		// ------------------------------------------------------------ helpers
		/// <summary>A quest terminal laid out around the player (as the editor would), entered, then switched off.</summary>
		static void Terminal(GameRun game, string name, params string[] fields)
		{
			// The collider is made a 40-unit trigger sphere before the terminal component is
			// added, so the player is inside it as soon as it is created.
			game.Do("new " + name, "add " + name + " SphereCollider", "set " + name + " SphereCollider.isTrigger true",
				"set " + name + " SphereCollider.radius 40", "add " + name + " SparkleQuestTerminal");
			// Each field is written as "Name value", for example "_type GiveQuest" becomes "set
			// Terminal SparkleQuestTerminal._type GiveQuest".
			foreach (string f in fields) game.Do("set " + name + " SparkleQuestTerminal." + f);
			// Three frames give the trigger time to fire. The terminal is then deactivated, so it
			// is not still active when the next terminal is laid out.
			game.Do("frames 3", "active " + name + " false");
		}

		/// <summary>A level designer's action zone: a trigger around the player holding these chains.</summary>
		static SparkleActionManager Zone(bool trigger, params sparkleAction[] chains)
		{
			GameObject zone = new GameObject("Zone");
			// Without a collider, the zone's chains run only when called by name or through a
			// non-collision trigger.
			if (trigger)
			{
				SphereCollider c = zone.AddComponent<SphereCollider>();
				c.isTrigger = true;
				c.radius = 40;
			}
			SparkleActionManager m = zone.AddComponent<SparkleActionManager>();
			// The chains keep their given order, and a chain can be found by its name, as a
			// failure call or "call Zone call" does.
			m.actions.AddRange(chains);
			return m;
		}

		static sparkleAction Chain(string name, actionTrigger trigger, params actionKey[] keys)
		{
			sparkleAction a = new sparkleAction { name = name, trigger = trigger };
			a.keys.AddRange(keys);
			return a;
		}

		static actionKey SetSwitch(int id, int value, switchKeyType op = switchKeyType.set)
		{
			// Sets switch id to value by default. With switchKeyType.add, value is added to the
			// switch instead.
			return new actionKey { _group = actionKeyGroup.switchOperations, _switchGroupType = op, intVariable = id, intVariable2 = value };
		}

		static actionKey Wait(float seconds) { return new actionKey { _group = actionKeyGroup.wait, floatVariable = seconds }; }

		static int Switch(GameRun game, int id) { return game.Block.currentBlockSwitches[id].intValue; }

		/// <summary>
		/// Counts matching log lines, so a report sent twice can be told apart from one sent once.
		/// </summary>
		static int Count(GameRun game, string text) { return game.Log.Count(l => l.Contains(text)); }

		[Fact]
		public void QuestTerminalGivesQuestAndQuestLogListsIt()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(0);
				Terminal(game, "Terminal", "_type GiveQuest", "databaseStringKey \"First Meal\"");
				Assert.Equal(QuestState.Active, QuestLog.GetQuestState("First Meal"));
				Assert.True(game.Logged("Alert: Mission: First Meal"));

				// The quest log shows the active quest in its template window with the level
				// number and the quest's description.
				game.Do("call SparkleQuestManager showMenuQuestLog");
				Transform template = game.Find("Window_questLog").transform;   // the first shown quest, though not the list's first
				Assert.Equal("Level 1 : First Meal", template.Find("Quest_label").GetComponent<UILabel>().text);
				Assert.Equal("Absorb ten elements.", template.Find("Quest_state").GetComponent<UILabel>().text);

				// Level index 2 loses its quests, and Lost Eggs is activated, so the next list
				// must come after a level with no quests.
				SparkleData.instance.data.levels[2].associatedQuests = "";
				QuestLog.SetQuestState("Lost Eggs", QuestState.Active);
				game.Do("call SparkleQuestManager showMenuQuestLog");
				Transform entry = game.Find("QuestLog_scrollView").transform.Find("Window_questLog(Clone)");   // after a level without quests
				Assert.Equal("Level 3 : Lost Eggs", entry.Find("Quest_label").GetComponent<UILabel>().text);
				// The cloned entry is laid out 150 units below the template.
				Assert.Equal(template.localPosition.y - 150, entry.localPosition.y);
			}
		}

		[Fact]
		public void HudListsTheLevelsActiveQuestsWithTheirValue()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(0);
				// A succeeded quest and an active one, and updateQuest sets the active one's value
				// to 2.
				QuestLog.SetQuestState("Tutorial: Genetics", QuestState.Success);
				QuestLog.SetQuestState("Tutorial: Skills", QuestState.Active);
				game.Do("call SparkleQuestManager updateQuest \"Tutorial: Skills\" 2", "frames 1");
				Transform hud = game.Find("Panel - GUI").transform;
				UILabel[] titles = hud.GetComponentsInChildren<UILabel>().Where(l => l.name == "Quest_label").ToArray();
				Assert.Equal(new[] { "Tutorial: Genetics", "Tutorial: Skills" }, titles.Select(l => l.text));
				// The succeeded quest's title is shown in gray.
				Assert.Equal(Color.gray, titles[0].color);
				Assert.Equal("2", titles[1].transform.parent.Find("Quest_progress").GetComponent<UILabel>().text);
			}
		}

		[Fact]
		public void QuestTerminalRequiresLevelAndConditionQuestState()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(0);
				// The player is at level 0, so a level 5 requirement is refused with an alert and
				// the quest stays unassigned.
				Terminal(game, "High", "_type GiveQuest", "databaseStringKey \"Kelp Hunt\"", "playerLevelRequirement 5");
				Assert.True(game.Logged("Alert: You need to be at level 5 to take this quest."));
				Assert.Equal(QuestState.Unassigned, QuestLog.GetQuestState("Kelp Hunt"));

				QuestLog.SetQuestState("First Meal", QuestState.Active);
				string[] cond = { "_type GiveQuest", "databaseStringKey \"Kelp Hunt\"", "conditionQuestName \"First Meal\"" };
				// While First Meal is only active, neither terminal gives Kelp Hunt, and one of
				// them logs the already-active alert.
				Terminal(game, "NeedsSuccess", cond.Append("_questMustBe Success").ToArray());
				Terminal(game, "NeedsNone", cond);
				Assert.Equal(QuestState.Unassigned, QuestLog.GetQuestState("Kelp Hunt"));
				Assert.True(game.Logged("Alert: Quest Already Active"));

				QuestLog.SetQuestState("First Meal", QuestState.Success);
				// Once the condition quest has succeeded, a terminal that requires Success gives
				// the quest.
				Terminal(game, "Succeeded", cond.Append("_questMustBe Success").ToArray());
				Assert.Equal(QuestState.Active, QuestLog.GetQuestState("Kelp Hunt"));

				// Abandoning sets the quest to Failure and logs an alert.
				Terminal(game, "Abandon", "_type AbandonQuest", "databaseStringKey \"Kelp Hunt\"");
				Assert.Equal(QuestState.Failure, QuestLog.GetQuestState("Kelp Hunt"));
				Assert.True(game.Logged("Alert: Failure: Kelp Hunt"));
			}
		}

		[Fact]
		public void ForceUnlockNeedsRiverTenantsSucceededAndSwitch16()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(0);
				QuestLog.SetQuestState("River Tenants", QuestState.Active);
				// The component checks as soon as it is created. While River Tenants is only
				// active, switch 15 stays 0.
				game.Do("new Unlocker", "add Unlocker CheckForceUnlock", "frames 3");
				Assert.Equal(0, Switch(game, 15));

				QuestLog.SetQuestState("River Tenants", QuestState.Success);
				// A succeeded quest sets switch 15 to 2, but level 9 stays locked until switch 16
				// is also 2.
				game.Do("call Unlocker CheckQuests");
				Assert.Equal(2, Switch(game, 15));
				Assert.DoesNotContain(9, game.Block.unlockedLevels);

				game.Block.currentBlockSwitches[16].intValue = 2;
				game.Do("call Unlocker CheckQuests");
				Assert.Contains(9, game.Block.unlockedLevels);
				Assert.True(game.Block.currentBlockAchivements[12].unlocked);
				Assert.Equal("level_unlocked", game.Get<UISprite>("Button - Level_9").spriteName);
			}
		}

		[Fact]
		public void ActionChainPlaysOneKeyPerFrameAndWaits()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(0);
				// Two trigger chains are written as JSON. enter sets switch 3 to 7, adds 1 to it,
				// waits 0.5, sets the quest value and state, then moves Marker to 1,2,3. gated
				// runs only if switch 4 equals 9.
				game.Do("new Marker", "new Zone", "add Zone SphereCollider", "set Zone SphereCollider.isTrigger true", "set Zone SphereCollider.radius 40",
					"add Zone SparkleActionManager", "set Zone SparkleActionManager.actions [{'name':'enter','trigger':'OnTriggerEnter','keys':["
					+ "{'_group':'switchOperations','_switchGroupType':'set','intVariable':3,'intVariable2':7},"
					+ "{'_group':'switchOperations','_switchGroupType':'add','intVariable':3,'intVariable2':1},{'_group':'wait','floatVariable':0.5},"
					+ "{'_group':'dialogueSystem','_dialogueGroupType':'setQuestCurrentValue','textVariable':'First Meal','intVariable':3},"
					+ "{'_group':'dialogueSystem','_dialogueGroupType':'setQuestState','textVariable':'First Meal','questStateToSet':'Success'},"
					+ "{'_group':'transform','objectToOperate':'@Marker','vector3Variable':'1,2,3'}]},"
					+ "{'name':'gated','trigger':'OnTriggerEnter','switchCondition':true,'switchIDCondition':4,'switchIDValue':9,'keys':["
					+ "{'_group':'switchOperations','intVariable':5,'intVariable2':1}]}]");
				// Steps up to five frames, until the trigger has fired and switch 3 has its first
				// value.
				for (int i = 0; i < 5 && Switch(game, 3) == 0; i++) game.Do("frames 1");
				Assert.Equal(7, Switch(game, 3));
				// The add key runs one frame after the set key, so 7 becomes 8.
				game.Do("frames 1");
				Assert.Equal(8, Switch(game, 3));
				// 0.3 seconds falls inside the 0.5-second wait key, so the quest value is not set
				// yet.
				game.Do("wait 0.3");
				Assert.Equal(0, DialogueLua.GetItemField("First Meal", "ValueCurrent").AsInt);
				game.Do("wait 0.5");
				Assert.Equal(3, DialogueLua.GetItemField("First Meal", "ValueCurrent").AsInt);
				Assert.Equal(QuestState.Success, QuestLog.GetQuestState("First Meal"));
				// The transform key runs one frame after the quest state key.
				game.Do("frames 1");
				Assert.Equal(new Vector3(1, 2, 3), game.Find("Marker").transform.position);
				Assert.Equal(0, Switch(game, 5));   // switch 4 is not 9
			}
		}

		[Fact]
		public void ChainConditionsGateAndCallFailureChainByName()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(0);
				game.Block.currentBlockSwitches[4].intValue = 5;
				// Builds a chain that sets the output switch to 1 only if switch 4, which is 5,
				// passes the given test against value.
				sparkleAction Test(string name, switchTestType type, int value, int output, string failure = "")
				{
					sparkleAction a = Chain(name, actionTrigger.OnTriggerEnter, SetSwitch(output, 1));
					a.switchCondition = true; a._conditionType = type; a.switchIDCondition = 4; a.switchIDValue = value;
					a.failureConditionCall = failure;
					return a;
				}
				sparkleAction quest = Chain("quest", actionTrigger.OnTriggerEnter, SetSwitch(16, 1));
				quest.questCondition = true; quest.questName = "Kelp Hunt"; quest.questState = QuestState.Success;
				// The expected switches 10 to 16 are 1,0,0,1,1,1,0. 5 = 5 passes. 5 < 5 fails and
				// calls the failed chain, which sets switch 15. 5 > 5 fails. 5 < 6 and 5 > 4 pass.
				// Kelp Hunt has not succeeded, so switch 16 stays 0.
				SparkleActionManager zone = Zone(false, Test("eq5", switchTestType.Equals, 5, 10), Test("less5", switchTestType.Less, 5, 11, "failed"),
					Test("higher5", switchTestType.Higher, 5, 12), Test("less6", switchTestType.Less, 6, 13), Test("higher4", switchTestType.Higher, 4, 14),
					Chain("failed", actionTrigger.OnTriggerEnter, SetSwitch(15, 1)), quest);
				foreach (string name in new[] { "eq5", "less5", "higher5", "less6", "higher4", "quest" }) game.Do("call Zone call " + name);
				game.Do("frames 2");
				Assert.Equal(new[] { 1, 0, 0, 1, 1, 1, 0 }, Enumerable.Range(10, 7).Select(i => Switch(game, i)).ToArray());

				zone.actions.Add(Chain("slow", actionTrigger.OnTriggerEnter, Wait(1), SetSwitch(17, 1, switchKeyType.add)));
				// The second call comes while the first is still in its one-second wait, and
				// switch 17 ends at 1, so only one run adds.
				game.Do("call Zone call slow", "frames 5", "call Zone call slow", "wait 2");
				Assert.Equal(1, Switch(game, 17));
				// A call made after the earlier run has finished adds again, taking switch 17 to
				// 2.
				game.Do("call Zone call slow", "wait 2");
				Assert.Equal(2, Switch(game, 17));
				zone.actions.Add(Chain("off", actionTrigger.OnDisable, SetSwitch(18, 1)));
				// Deactivating the zone fires its OnDisable chain.
				game.Do("active Zone false", "frames 1");
				Assert.Equal(1, Switch(game, 18));   // plays though its object is now inactive
			}
		}

		[Fact]
		public void TalkTerminalPausesAndContinueButtonEndsConversation()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(0);
				// Both chains answer only to the Old Fish conversation, one when it starts and one
				// when it ends.
				Zone(false, Chain("onStart", actionTrigger.OnDialogueStart, SetSwitch(5, 1)), Chain("onEnd", actionTrigger.OnDialogueEnd, SetSwitch(6, 1)))
					.actions.ForEach(a => a.dialogueConditionName = "Old Fish");
				UIPanel hud = game.Get<UIPanel>("Panel - GUI");
				Assert.True(hud.alpha >= 1f);
				// A Talk terminal starts the conversation, which pauses the player and the world
				// and hides the HUD.
				Terminal(game, "Talker", "_type Talk", "databaseStringKey \"Old Fish\"");
				SparkleGameManager manager = SparkleGameManager.instance;
				Assert.Equal("Old Fish", DialogueManager.CurrentConversation);
				Assert.True(manager.isDialogueInProgress && manager.isPlayerPaused && manager.isWorldPaused);
				Assert.Equal(0f, hud.alpha);
				Assert.Equal(1, Switch(game, 5));

				UILabel questTitle = game.Find("Window_quest_").transform.Find("Quest_label").GetComponent<UILabel>();
				// The quest title is filled with junk text, so the test can see it cleared when
				// the conversation ends.
				questTitle.text = "stale";
				game.Do("click \"Continue Button\"", "frames 2");
				Assert.False(DialogueManager.IsConversationActive);
				Assert.False(manager.isDialogueInProgress);
				Assert.Equal(1, Switch(game, 6));
				Assert.Equal(string.Empty, questTitle.text);
			}
		}

		[Fact]
		public void LayerChangeUnlocksAchievementOnceAndReportsToGooglePlay()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(0);
				// The player goes up and comes back down, yet the achievement is reported only
				// once.
				game.Do("call GAME/PLAYER/Head goUp", "wait 2", "call GAME/PLAYER/Head goDown", "wait 2");
				Assert.True(game.Block.currentBlockAchivements[2].unlocked);
				Assert.Equal(1, Count(game, "Social.ReportProgress YOUR_ACHIEVEMENT_ID_03 100"));
			}
		}

		[Fact]
		public void ProgressKeysAddUpClampAndMenuShowsUnlockedAfterReload()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(0);
				// A key that adds floatVariable to the progress of achievement id.
				actionKey Progress(int id, float p) { return new actionKey { _group = actionKeyGroup.sparkleGame, _sparkleGroupType = sparkleGameKeyType.updateAchivementProgress, intVariable = id, floatVariable = p }; }
				SparkleActionManager zone = Zone(false, Chain("twice", actionTrigger.OnTriggerEnter, Progress(3, 0.4f), Progress(3, 0.4f)),
					Chain("more", actionTrigger.OnTriggerEnter, Progress(3, 0.4f), Progress(3, 0.4f)));
				// Two 0.4 keys make 0.8, reported as 40 and then 80, without unlocking.
				game.Do("call Zone call twice", "frames 3");
				Assert.Equal(0.8f, game.Block.currentBlockAchivements[3].progress, 3);
				Assert.False(game.Block.currentBlockAchivements[3].unlocked);
				Assert.Equal(new[] { 1, 1 }, new[] { 40, 80 }.Select(p => Count(game, "Social.ReportProgress YOUR_ACHIEVEMENT_ID_04 " + p)));   // the slot's progress
				// Two more keys would make 1.6, but the progress stops at 1 and the achievement
				// unlocks.
				game.Do("call Zone call more", "frames 3");
				Assert.Equal(1f, game.Block.currentBlockAchivements[3].progress);
				Assert.True(game.Block.currentBlockAchivements[3].unlocked);

				// Quits to the slot menu and loads slot 0 again, so the menu shows the saved
				// achievements.
				game.Do("call GAME quitToSlotMenu 0", "wait 6", "click SlotButton_0", "call GAME applyPickSlot", "wait 4");
				Transform pages = game.Find("Achivements_scrollView").transform;
				Assert.Equal(13, pages.childCount);
				UISprite locked = pages.GetChild(0).Find("achivementSprite").GetComponent<UISprite>();
				UISprite unlocked = pages.GetChild(3).Find("achivementSprite").GetComponent<UISprite>();
				// A locked entry shows the noicon sprite at half alpha with a gray label, and the
				// unlocked one shows its own sprite at full alpha with a white label.
				Assert.Equal(("noicon", 0.5f), (locked.spriteName, locked.color.a));
				Assert.Equal(("ach_3", 1f), (unlocked.spriteName, unlocked.color.a));
				Assert.Equal(Color.gray, pages.GetChild(0).Find("Achivement_label").GetComponent<UILabel>().color);
				Assert.Equal(Color.white, pages.GetChild(3).Find("Achivement_label").GetComponent<UILabel>().color);
			}
		}
	}
}
