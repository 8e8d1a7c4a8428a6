using System.Collections.Generic;
using System.IO;
using System.Linq;
using PixelCrushers.DialogueSystem;
using SparkleGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Start, slots, level choice, pause and reset.</summary>
	public class MenuTests
	{
		static bool Playing(string clip) { return soundPlayer.instance.channels.Any(c => c.isPlaying && c.clip != null && c.clip.name == clip); }
		static string SavePath(GameRun game, int slot) { return Path.Combine(game.DataPath, "SaveStates", "Slot_" + slot + ".sav"); }
		static string[] SlotLabels(GameRun game) { return game.Find("SlotButtonsRoot").GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray(); }

		/// <summary>A save file as the game writes it, put in place before the slot menu reads the folder.</summary>
		static void WriteSave(GameRun game, int slot, string name, Player player = null, string persistentData = "")
		{
			saveGameBlock block = new saveGameBlock { slot = slot, slotName = name, sparkleName = "S" + name, player = player ?? new Player(), persistentData = persistentData, unlockedLevels = new List<int> { 0, 1 } };
			Directory.CreateDirectory(Path.GetDirectoryName(SavePath(game, slot)));
			File.WriteAllText(SavePath(game, slot), Serialization.UnitySerializer.JSONSerialize(block));
		}

		[Fact]
		public void StartShowsSlotMenuWithCreateButtonAndMusic()
		{
			using (GameRun game = new GameRun())
			{
				game.Do("wait 4");
				Assert.True(File.Exists(Path.Combine(game.DataPath, "settings.txt")));
				Assert.Contains(soundPlayer.instance.channels, c => c.isPlaying && c.loop && c.clip.name == "menuBGM");
				Assert.Equal(new[] { "Create" }, SlotLabels(game));
				Assert.True(game.Get<UIPanel>("Panel - Main").alpha >= 1f);
			}
		}

		[Fact]
		public void CreateSlotWritesSaveAndAddsPlayerAndGameMenu()
		{
			using (GameRun game = new GameRun())
			{
				game.NewSlot("Ana", "Blink");
				saveGameBlock saved = saveGameManager.loadBlock(0);
				Assert.Equal("Ana", saved.slotName);
				Assert.Equal("Blink", saved.sparkleName);
				Assert.Equal("Blink", saved.player.info.Name.value[0]);
				Assert.Equal(new[] { 0, 1 }, saved.unlockedLevels);
				Assert.Null(GameObject.Find("SlotMenu"));
				Assert.Equal("GAME", game.Find("PLAYER").transform.parent.name);
				Assert.Equal(Vector3.one * 1.5f, game.Find("GAME/PLAYER/Head").transform.localScale);   // the initial absorption range, on all axes
				Assert.Equal(SparkleData.instance.data.achivements.Count, game.Find("Achivements_scrollView").transform.childCount);
			}
		}

		[Fact]
		public void CreateSlotRefusesEmptyAndPlaceholderNames()
		{
			using (GameRun game = new GameRun())
			{
				game.Do("wait 4", "click SlotButton_0");
				foreach (string[] names in new[] { new[] { "Your Name", "Sparkle Name" }, new[] { "Ana", "Sparkle Name" }, new[] { "Your Name", "Blink" }, new[] { "", "Blink" } })
				{
					game.Do("type TextInput_Name " + names[0], "type TextInput_Sparkle " + names[1], "call GAME applycreateSlot 0");
					Assert.True(Playing("errorSFX"), names[0] + "/" + names[1]);
					game.Do("wait 1.1");
				}
				game.Do("wait 3");
				Assert.Empty(Directory.GetFiles(Path.Combine(game.DataPath, "SaveStates")));
				Assert.Null(GameObject.Find("PLAYER"));
				Assert.NotNull(GameObject.Find("SlotMenu"));
			}
		}

		[Fact]
		public void NewSlotTakesFirstFreeNumber()
		{
			using (GameRun game = new GameRun())
			{
				WriteSave(game, 0, "Zero");
				WriteSave(game, 2, "Two");
				game.Do("wait 4");
				Assert.Equal(new[] { "Create", "Two", "Zero" }, SlotLabels(game).OrderBy(l => l));
				Assert.Equal("Create", SlotLabels(game)[2]);
				game.Do("click SlotButton_2", "type TextInput_Name Ana", "type TextInput_Sparkle Blink", "call GAME applycreateSlot 0", "wait 3");
				Assert.Equal("Ana", saveGameManager.loadBlock(1).slotName);
			}
		}

		[Fact]
		public void LoadSlotRestoresPlayerTailAndQuests()
		{
			using (GameRun game = new GameRun())
			{
				Player player = new Player { level = 3, usedRedPoints = 2 };
				Gene gene = new Gene();
				player.genotype.Add(gene);
				WriteSave(game, 3, "Bob", player, "[{\"Name\":\"First Meal\",\"Fields\":{\"State\":\"active\"}}]");
				game.Do("wait 4", "click SlotButton_0");
				Assert.Equal("Load Bob?", game.Get<UILabel>("LabelLoad").text);
				game.Do("call GAME applyPickSlot", "wait 3");
				Assert.False(game.Logged("Exception"));
				Assert.Equal(3, game.Block.slot);
				Assert.Equal(3, game.Block.player.level);
				Assert.Equal(sparkleType.Red, game.Block.player._type);
				Stats initial = SparkleData.instance.data.initialStats;
				Assert.Equal(initial.friction + gene.stats.friction, game.Player.rigidbody.drag, 3);
				Assert.Equal(initial.absorptionRange + gene.stats.absorptionRange, game.Player.transform.localScale.x, 3);
				Assert.Equal(3 + 1, game.Player.GetComponent<SparkleTail>().chains.Count);
				Assert.Equal(QuestState.Active, QuestLog.GetQuestState("First Meal"));
			}
		}

		[Fact]
		public void DeleteCurrentSlotRemovesFileAndRebuildsGame()
		{
			using (GameRun game = new GameRun())
			{
				WriteSave(game, 0, "Zero");
				WriteSave(game, 1, "One");
				game.Do("wait 4");
				game.Do("click SlotButton_" + System.Array.IndexOf(SlotLabels(game), "One"), "call GAME applyPickSlot", "wait 3", "call GAME deleteCurrentSlot 0", "wait 4");
				Assert.False(File.Exists(SavePath(game, 1)));
				Assert.True(File.Exists(SavePath(game, 0)));
				Assert.Equal(new[] { "Create", "Zero" }, SlotLabels(game).OrderBy(l => l));
			}
		}

		[Fact]
		public void ChooseLevelAsksThenLoadsItWithItsSettings()
		{
			using (GameRun game = new GameRun())
			{
				game.NewSlot();
				game.Do("call GAME loadLevel 1");
				Assert.Equal("Load Level 1?", game.Get<UILabel>("Label_confirmLevel").text);
				game.Do("call GAME confirmLevel 0", "wait 6");
				levelInfo level = SparkleData.instance.data.levels[1];
				Light light = game.Get<Light>("LIGHT");
				Assert.Equal(level.lightColor, light.color);
				Assert.Equal(level.lightIntensity, light.intensity);
				Assert.Equal(level.fogColor, RenderSettings.fogColor);
				Assert.Contains(soundPlayer.instance.channels, c => c.isPlaying && c.loop && c.clip.name == level.backgroundMusicName);
				Assert.Equal("GAME", game.Find("SCENE").transform.parent.name);
				Assert.True(SparkleRadar.instance.isReady);
				Assert.Equal(sparkleControllerType.Player, game.Player.controllType);
				Assert.False(SparkleGameManager.instance.isPlayerPaused);
				game.Do("new Pickup SCENE", "add Pickup SparkleSavedObject", "set Pickup SparkleSavedObject.ID 7", "call GAME loadLevel 0",
					"call GAME confirmLevel 0", "frames 5", "call GAME confirmLevel 0", "wait 6");   // confirmed again during the blink
				Assert.Single(Object.FindObjectsOfType<SZero_Game>());   // the level's content once
				Assert.DoesNotContain(7, game.Block.savedObjectsData);   // left behind untouched, not taken
			}
		}

		[Fact]
		public void LockedOrPassedLevelIsRefused()
		{
			using (GameRun game = new GameRun())
			{
				game.NewSlot();
				game.Do("call GAME loadLevel 5");
				Assert.True(Playing("errorSFX"));
				game.Do("wait 1.1");
				game.Block.currentBlockSwitches[0].intValue = 2;
				game.Do("call GAME loadLevel 0");
				Assert.True(Playing("errorSFX"));
				game.Do("wait 1");
				Assert.True(game.Get<UIPanel>("Panel - PassedLevel").alpha >= 1f);
				Assert.Equal("", game.Get<UILabel>("Label_confirmLevel").text);
				Assert.Equal(0f, game.Get<UIPanel>("Panel - confirmLevel").alpha);
			}
		}

		[Fact]
		public void PauseSavesResumeRestoresQuitSaves()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(1);
				File.Delete(SavePath(game, 0));
				game.Do("key Escape", "wait 1");
				SparkleGameManager manager = SparkleGameManager.instance;
				Assert.True(manager.isGamePaused && manager.isPlayerPaused && manager.isWorldPaused);
				Assert.True(File.Exists(SavePath(game, 0)));
				Assert.True(game.Get<UIPanel>("Panel - Main").alpha >= 1f);
				Assert.True(game.Get<UIPanel>("Panel - GUI").alpha <= 0f);
				game.Do("key Escape", "wait 1");
				Assert.False(manager.isGamePaused || manager.isPlayerPaused || manager.isWorldPaused);
				Assert.True(game.Get<UIPanel>("Panel - Main").alpha <= 0f);
				Assert.True(game.Get<UIPanel>("Panel - GUI").alpha >= 1f);
				File.Delete(SavePath(game, 0));
				game.Do("quit");
				Assert.Equal("Ana", saveGameManager.loadBlock(0).slotName);
			}
		}

		[Fact]
		public void PauseIsRefusedInCooldownAndDuringConversation()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel(1);
				DialogueManager.StartConversation("Talk");
				game.Do("key Escape", "call GAME pauseGame");
				Assert.False(SparkleGameManager.instance.isGamePaused);
				game.Do("click \"Continue Button\"", "key Escape");
				Assert.True(SparkleGameManager.instance.isGamePaused);
				game.Do("wait 0.5", "key Escape");
				Assert.True(SparkleGameManager.instance.isGamePaused);
				game.Do("wait 0.5", "key Escape");
				Assert.False(SparkleGameManager.instance.isGamePaused);
			}
		}

		[Fact]
		public void ResetDestroysGameAndShowsSlotMenuAgain()
		{
			using (GameRun game = new GameRun())
			{
				game.NewSlot("Ana", "Blink");
				GameObject oldGame = game.Find("GAME");
				File.Delete(SavePath(game, 0));	// quitting to the slot menu saves it again
				QuestLog.SetQuestState("First Meal", QuestState.Active);
				game.Do("call GAME quitToSlotMenu 0", "wait 4");
				Assert.Equal(QuestState.Unassigned, QuestLog.GetQuestState("First Meal"));   // a fresh dialogue database
				Assert.True(oldGame == null && GameObject.Find("GAME") != null);
				Assert.Equal("", SparkleGameManager.instance.currentGameBlock.slotName);
				Assert.Null(GameObject.Find("PLAYER"));
				Assert.Equal(new[] { "Ana", "Create" }, SlotLabels(game));
				Assert.True(game.Get<UIPanel>("Panel - Main").alpha >= 1f);
				Assert.False(game.Logged("Exception"));
			}
		}
	}
}
