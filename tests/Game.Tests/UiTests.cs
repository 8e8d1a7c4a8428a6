/*
 * Runs the game through GameRun's scripted commands and checks settings, sound and music, the
 * gallery, input presets and the world menu. Each test makes its own GameRun and disposes it at
 * the end. Boot restarts the game over the same files under DataPath, such as settings.txt,
 * PlayerPrefs.txt and the gallery folder, to check what survives a restart. Commands run in the
 * order given, and wait or frames steps let fades and transitions finish before the asserts read
 * live objects. Playing finds a sound channel by clip name, and LevelUp forces the player's level
 * check.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Settings, sound and music, gallery, input configuration, world menu and HUD.</summary>
	public class UiTests
	{
		/// <summary>
		/// Returns the first pooled channel that is playing the named clip, or null when none is,
		/// so a null result is how the tests check that a sound or track has stopped.
		/// </summary>
		static AudioSource Playing(string clip) => soundPlayer.instance.channels.FirstOrDefault(c => c.isPlaying && c.clip != null && c.clip.name == clip);

		/// <summary>Enough lifetime absorption for the experience curve, then the player's own level check.</summary>
		static void LevelUp(GameRun game, int times)
		{
			// The large lifetime absorption lets each checkExperience call below pass the curve,
			// and one frame runs after each call, so times 3 asks for three level checks.
			game.Block.player.lifeTimeAbsorption = 100000;
			for (int i = 0; i < times; i++) game.Do("call GAME/PLAYER/Head checkExperience", "frames 1");
		}

		/// <summary>
		/// A changed toggle shows the apply button, and applying hides it again and writes
		/// settings.txt, whose text is then matched as JSON fragments.
		/// </summary>
		[Fact]
		public void SettingsApplySaveAndFollowThePad()
		{
			using GameRun game = new GameRun();
			game.NewSlot();
			GameObject apply = game.Find("Button - ApplyOptions");
			game.Do("call GAME toggleChanged option_minimap false");
			Assert.True(apply.activeSelf);
			game.Do("call GAME volumeChanged 0.5", "call GAME resolutionChanged 800x600", "call GAME applySettings 0");
			Assert.False(apply.activeSelf);
			string saved = File.ReadAllText(Path.Combine(game.DataPath, "settings.txt"));
			Assert.Contains("\"minimap\":false", saved);
			Assert.Contains("\"volume\":0.5", saved);
			// The applied volume reaches the looping menu music at once.
			Assert.Equal(0.5f, Playing("menuBGM").volume);
			// Controller mode is accepted only while a pad is reported, and it switches UI events
			// from the mouse to the controller.
			game.Do("pad on", "call GAME toggleChanged option_controller true", "call GAME applySettings 0");
			Assert.True(UICamera.eventHandler.useController);
			Assert.False(UICamera.eventHandler.useMouse);
			// Unplugging the pad turns the controller setting off within one frame and gives the
			// mouse back.
			game.Do("pad off", "frames 1");
			Assert.False(SparkleSettingsManager.instance.currentSettings.useController);
			Assert.True(UICamera.eventHandler.useMouse);
		}

		[Fact]
		public void ControllerIsRefusedWithoutAPadEvenFromTheFile()
		{
			using GameRun game = new GameRun();
			// Without "pad on", the controller toggle is refused when it is applied.
			game.Do("wait 1", "call GAME toggleChanged option_controller true", "call GAME applySettings 0");
			Assert.False(SparkleSettingsManager.instance.currentSettings.useController);
			// Edits the saved file directly, and each Replace acts only if it finds the exact text
			// the game wrote, so a differently written default volume would leave 0.25 unwritten.
			File.WriteAllText(Path.Combine(game.DataPath, "settings.txt"),
				File.ReadAllText(Path.Combine(game.DataPath, "settings.txt")).Replace("\"useController\":false", "\"useController\":true").Replace("\"volume\":1.0", "\"volume\":0.25"));
			game.Boot();
			game.Do("wait 1");
			// After Boot the edited volume is read back, but the controller flag is still refused
			// because no pad is connected.
			Assert.Equal(0.25f, SparkleSettingsManager.instance.currentSettings.volume);
			Assert.False(SparkleSettingsManager.instance.currentSettings.useController);
		}

		[Fact]
		public void SoundsPlayAtSettingsVolumeAndMusicChangesFade()
		{
			using GameRun game = new GameRun();
			game.NewSlot();
			// A new slot has level 5 locked, so asking for it plays the error sound at the
			// settings volume.
			game.Do("call GAME volumeChanged 0.5", "call GAME loadLevel 5");
			Assert.Equal(0.5f, Playing("errorSFX").volume);
			// Confirming level 0 replaces the menu music with the level theme, which loops at the
			// same volume.
			game.Do("call GAME loadLevel 0", "call GAME confirmLevel 0", "wait 6");
			Assert.True(Playing("lvl0_theme").loop && Playing("lvl0_theme").volume == 0.5f);
			Assert.Null(Playing("menuBGM"));
			game.Do("call GAME stopSound Music/lvl0_theme");   // the game's own untyped load of the path
			Assert.Null(Playing("lvl0_theme"));
			// A scene object with the random music component and an OST path starts that track
			// looping in place of the level theme.
			game.Do("new DJ SCENE", "add DJ SZero_randomMusic", "set DJ SZero_randomMusic.OST Music/deepTrack", "wait 153");
			Assert.True(Playing("deepTrack").loop);
			Assert.Null(Playing("lvl0_theme"));
		}

		[Fact]
		public void VolumeReachesLoopingChannelsOnlyBusyPoolDropsSoundsMusicFades()
		{
			using GameRun game = new GameRun();
			game.Do("wait 4");
			soundPlayer player = soundPlayer.instance;
			// Every channel gets a 10-second clip, so the pool has no free channel and the extra
			// clip is dropped instead of replacing one.
			for (int i = 0; i < player.channels.Count; i++)
				player.playSound(new AudioClip { name = "sfx" + i, length = 10f }, null, Vector3.zero);
			player.playSound(new AudioClip { name = "late", length = 10f }, null, Vector3.zero);
			Assert.DoesNotContain(player.channels, c => c.clip.name == "late");
			// A volume change reaches looping channels such as the music but leaves one-shot
			// sounds at 1.
			game.Do("call GAME volumeChanged 0.3");
			Assert.Equal(0.3f, Playing("menuBGM").volume);
			Assert.Equal(1f, Playing("sfx1").volume);
			// Waiting 11 seconds lets the 10-second clips end. Thirty frames into a music change,
			// the old track is part-way faded while the new one already loops.
			game.Do("wait 11", "call GAME changeMusic Music/other", "frames 30");
			Assert.InRange(Playing("menuBGM").volume, 0.01f, 0.29f);
			Assert.True(Playing("other").loop);
			// One more second finishes the fade and frees the old track's channel.
			game.Do("wait 1");
			Assert.Null(Playing("menuBGM"));
			// Asks twice for the track that is already playing, then for a new one, and expects
			// the channel that actually plays the old track to fade.
			game.Do("call GAME changeMusic Music/other", "wait 3", "call GAME changeMusic Music/other", "wait 3", "call GAME changeMusic Music/third", "wait 3");
			Assert.Null(Playing("other"));   // the channel playing it faded, not one that held it before
			Assert.True(Playing("third").loop);
		}

		[Fact]
		public void GallerySnapshotIsViewedOrbitedAndLeft()
		{
			using GameRun game = new GameRun();
			game.InLevel();
			LevelUp(game, 3);
			// After three level checks, the snapshot writes one .rec file whose name starts with
			// the set name followed by an underscore.
			game.Do("call SZero_galleryManager takeSparkleSnapshot 0");
			Assert.StartsWith("Blink_", Path.GetFileName(Directory.GetFiles(Path.Combine(game.DataPath, "SaveStates", "Gallery"), "*.rec").Single()));
			// Three records are expected, matching the three segments checked later, and every
			// record carries the newBorn_deco_0 decoration.
			Assert.Equal(3, SZero_galleryManager.instance.records.Count);
			Assert.All(SZero_galleryManager.instance.records, r => Assert.Contains(r, e => e.name == "newBorn_deco_0"));
			// Returns to the slot menu and reloads the slot before opening the gallery, so the
			// view must show the record's creature and not the loaded one.
			game.Do("call GAME quitToSlotMenu 0", "wait 6", "click SlotButton_0", "call GAME applyPickSlot", "wait 4", "key Escape", "call SZero_galleryManager viewGallery 0", "wait 3");
			Assert.Equal("00_gallery", Application.loadedLevelName);
			Assert.Equal("Blink", game.Get<UILabel>("setName").text);
			Assert.NotEmpty(game.Get<UILabel>("setDate").text);
			Transform[] segments = game.Find("PLAYER(Clone)").transform.Cast<Transform>().Where(t => t.name.StartsWith("newBorn_segment")).ToArray();
			Assert.Equal(3, segments.Length);   // the record's alone, not the loaded slot's tail as well
			Assert.All(segments, s => Assert.NotNull(s.Find("newBorn_deco_0(Clone)")));
			// View mode fades the gallery panel out, leaving the creature in full view.
			game.Do("click \"Button - viewMode_n\"", "wait 1", "mousepos 100 100");
			Assert.True(game.Get<UIPanel>("Panel - Gallery").alpha < 0.01f);
			// A collider is placed briefly near the camera so the orbit camera pulls in, then it
			// is deactivated so it cannot affect the drag that follows.
			game.Do("new Rock", "add Rock SphereCollider", "move Rock 0 0 -3.5", "frames 5", "active Rock false");
			Assert.Equal(0.5f, game.Get<MouseOrbitImproved>("Gallery Camera").distance);   // an obstacle brings it to distanceMin, not through the pivot
			Quaternion before = game.Find("Gallery Camera").transform.rotation;
			// A held left drag from 100,100 to 160,130 must rotate the camera, and the button ends
			// up released.
			game.Do("mouse 0 down", "frames 2", "mousepos 160 130", "frames 2", "mouse 0 up", "frames 1");
			Assert.NotEqual(before, game.Find("Gallery Camera").transform.rotation);
			Assert.False(Input.GetMouseButton(0));
			// The first pad cancel press leaves view mode and brings the panel back, and a second
			// press leaves the gallery for the slot menu.
			game.Do("key JoystickButton1", "wait 1");
			Assert.False(SZero_galleryManager.instance.viewMode);
			Assert.True(game.Get<UIPanel>("Panel - Gallery").alpha > 0.99f);
			game.Do("key JoystickButton1", "wait 6");
			Assert.NotNull(game.Find("SlotMenu"));
			Assert.False(game.Logged("at SparkleSkill"));   // a loaded Blue slot's skill waits for its indicator
		}

		[Fact]
		public void GalleryRefusesAnEmptyGalleryAndWrapsThroughSets()
		{
			using GameRun game = new GameRun();
			game.NewSlot();
			// An empty gallery plays the error sound, and the scene does not change.
			game.Do("call SZero_galleryManager viewGallery 0");
			Assert.NotNull(Playing("errorSFX"));
			game.Do("wait 2");
			Assert.NotEqual("00_gallery", Application.loadedLevelName);
			game.Do("call SZero_galleryManager takeSparkleSnapshot 0");
			string dir = Path.Combine(game.DataPath, "SaveStates", "Gallery");
			string first = Directory.GetFiles(dir).Single();
			// "Blink_" is six characters, so Substring(6) keeps the rest of the file name, and the
			// copy becomes a second set named Zed.
			File.WriteAllText(Path.Combine(dir, "Zed_" + Path.GetFileName(first).Substring(6)), File.ReadAllText(first));
			game.Do("call SZero_galleryManager viewGallery 0", "wait 3");
			UILabel name = game.Get<UILabel>("setName");
			Assert.Equal("Blink", name.text);
			// With two sets, two advances would lead back to Blink. Expecting Zed after the wait
			// means the second click during the transition is not counted, and the label changes
			// only when the transition ends.
			game.Do("click \"Button - next\"", "click \"Button - next\"");
			Assert.Equal("Blink", name.text);
			game.Do("wait 2");
			Assert.Equal("Zed", name.text);
			// nextSet from Zed wraps to Blink, and previous from Blink wraps back to Zed.
			game.Do("call SZero_galleryManager nextSet 0", "wait 2");
			Assert.Equal("Blink", name.text);
			game.Do("click \"Button - previous\"", "wait 2");
			Assert.Equal("Zed", name.text);
		}

		[Fact]
		public void InputPresetsLoadSaveAndComeBackFromPlayerPrefs()
		{
			using GameRun game = new GameRun();
			// The Mirrored default preset flips the vertical axis, and loading Keyboard afterwards
			// clears the flip.
			game.Do("wait 1", "call InputManager LoadDefaultPreset Mirrored");
			Assert.True(InputManager.instance.GetInputObject("Vertical").flippedAxis);
			InputManager.instance.GetInputObject("Vertical").deadZone = 0f;
			game.Do("call InputManager SaveRuntimePreset p1", "call InputManager LoadDefaultPreset Keyboard");
			Assert.False(InputManager.instance.GetInputObject("Vertical").flippedAxis);
			Assert.Contains("p1", File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.txt")));
			// After Boot the runtime preset p1 is read back from the prefs file. Thirty frames of
			// W then read below -0.5, so the flip came back with it, and the input count stays at
			// eight.
			game.Boot();
			game.Do("wait 1", "call InputManager LoadRuntimePreset p1", "key W 30");
			Assert.True(InputManager.instance.GetInputValue("Vertical") < -0.5f);
			Assert.Equal(8, InputManager.instance._inputs.Count);
		}

		[Fact]
		public void UnknownPresetKeepsInputsAndRuntimeInputsApplyDeadZoneSensitivityFlipAndTouch()
		{
			using GameRun game = new GameRun();
			game.Do("wait 1");
			InputManager input = InputManager.instance;
			inputDefinition vertical = input.GetInputObject("Vertical");
			// Unknown preset names leave the same input objects in place.
			game.Do("call InputManager LoadDefaultPreset Nope", "call InputManager LoadRuntimePreset Nope");
			Assert.Same(vertical, input.GetInputObject("Vertical"));
			Assert.Equal(8, input._inputs.Count);
			// With dead zone 0.2 and sensitivity 2, a stick value of 0.15 is cut to 0, while 0.3
			// gives 0.3 x 2 = 0.6, so the dead zone cuts small values without rescaling the rest.
			// Flipping then gives -0.6.
			game.Do("call InputManager UpdateRuntimeInput Horizontal {'_inputName':'Horizontal','_inputType':'_Axis','_axisType':'_ControllerLeftJoystickX','deadZone':0.2,'sensitivity':2}");
			game.Do("axis ControllerLS_X 0.15", "frames 1");
			Assert.Equal(0f, input.GetInputValue("Horizontal"));
			game.Do("axis ControllerLS_X 0.3", "frames 1");
			Assert.Equal(0.6f, input.GetInputValue("Horizontal"), 4);
			input.GetInputObject("Horizontal").flippedAxis = true;
			Assert.Equal(-0.6f, input.GetInputValue("Horizontal"), 4);
			// A touch-region button creates its own GUI object under the input manager. In hold
			// mode it reads 1 only while a touch is inside the region.
			game.Do("call InputManager UpdateRuntimeInput Accept {'_inputName':'Accept','_inputType':'_Button','_buttonType':'_Touch','_buttonFrequency':'_OnHold',"
				+ "'_touchType':'_Region','touchRegion':{'x':0.1,'y':0.1,'width':0.2,'height':0.2}}", "frames 1");
			Assert.NotNull(game.Find("GAME/InputManager/Accept_guiObject"));
			game.Do("touches 130 640", "frames 2");
			Assert.Equal(1f, input.GetInputValue("Accept"));
			game.Do("touches", "frames 2");
			Assert.Equal(0f, input.GetInputValue("Accept"));
			game.Do("touches 20 700", "frames 2");   // the region's rect is centred on its point
			Assert.Equal(1f, input.GetInputValue("Accept"));
			// In on-down mode, a second touch far away in the same frame still leaves the press
			// reported.
			game.Do("touches", "call InputManager UpdateRuntimeInput Accept {'_inputName':'Accept','_inputType':'_Button','_buttonType':'_Touch','_buttonFrequency':'_OnDown',"
				+ "'_touchType':'_Region','touchRegion':{'x':0.1,'y':0.1,'width':0.2,'height':0.2}}", "frames 1", "touches 130 640 900 100", "frames 1");
			Assert.Equal(1f, input.GetInputValue("Accept"));   // a later touch elsewhere doesn't clear the press
			// A key axis with the same dead zone and sensitivity is held for 30 frames of W and
			// expected past 1.5.
			game.Do("call InputManager UpdateRuntimeInput Vertical {'_inputName':'Vertical','_inputType':'_Axis','_axisType':'_Key','primaryKeyCode':'W','deadZone':0.2,'sensitivity':2}", "key W 30");
			Assert.True(input.GetInputValue("Vertical") > 1.5f);   // the dead zone doesn't hold the ramp at 0
		}

		[Fact]
		public void WorldMenuButtonsPanelsControllerAndGeneLabButton()
		{
			using GameRun game = new GameRun();
			game.InLevel();
			// With a pad and controller mode on, the world map's buttons are checked for pad use.
			game.Do("pad on", "call GAME toggleChanged option_controller true", "call GAME applySettings 0");
			Assert.True(game.Get<BoxCollider>("Button - Level_1").enabled);
			// A locked level shows the locked sprite in grey, and its collider is off, so it can't
			// be clicked.
			UISprite locked = game.Get<UISprite>("Button - Level_5");
			Assert.Equal("level_locked", locked.spriteName);
			Assert.Equal(Color.gray, locked.color);
			Assert.False(game.Get<BoxCollider>("Button - Level_5").enabled);
			// The gene mixer panel starts scaled to zero.
			Assert.Equal(Vector3.zero, game.Find("Panel - GeneMixer").transform.localScale);
			GameObject geneLab = game.Find("Button - GeneLab");
			Assert.False(geneLab.activeSelf);
			// One level check is enough to show the gene lab button.
			LevelUp(game, 1);
			Assert.True(geneLab.activeSelf);
			// Escape raises the main panel with focus on the world button. The pad cancel button
			// then closes an open options panel and returns focus there.
			game.Do("key Escape", "wait 1");
			Assert.True(game.Get<UIPanel>("Panel - Main").alpha >= 1f);
			Assert.Equal("Button - World_n", UICamera.selectedObject.name);
			game.Get<UIPanel>("Panel - Options").alpha = 1f;
			game.Do("key JoystickButton1", "wait 1");
			Assert.True(game.Get<UIPanel>("Panel - Options").alpha <= 0f);
			Assert.Equal("Button - World_n", UICamera.selectedObject.name);
			// Setting the first block switch before reloading level 0 brings up the passed-level
			// panel, focused on its OK button, which the pad accept button closes.
			game.Block.currentBlockSwitches[0].intValue = 2;
			game.Do("call GAME loadLevel 0", "wait 1");
			Assert.True(game.Get<UIPanel>("Panel - PassedLevel").alpha >= 1f);
			Assert.Equal("PassedLevelOKButton", UICamera.selectedObject.name);
			game.Do("key JoystickButton0", "wait 1");
			Assert.True(game.Get<UIPanel>("Panel - PassedLevel").alpha <= 0f);
		}

		[Fact]
		public void UnlockedLevelButtonComesBackAndWithoutPadCancelIsIgnored()
		{
			using GameRun game = new GameRun();
			game.NewSlot();
			// Adding level 5 and refreshing its icon undoes each locked state: the sprite, the
			// collider and key navigation.
			game.Block.unlockedLevels.Add(5);
			game.Do("call \"Button - Level_5\" updateWorldLevelIcon");
			Assert.Equal("level_unlocked", game.Get<UISprite>("Button - Level_5").spriteName);
			Assert.True(game.Get<BoxCollider>("Button - Level_5").enabled);
			Assert.True(game.Get<UIKeyNavigation>("Button - Level_5").enabled);
			Assert.True(SparkleGameManager.instance.isInMenus);
			// Without a pad, the cancel button leaves the options panel open.
			game.Get<UIPanel>("Panel - Options").alpha = 1f;
			game.Do("key JoystickButton1", "wait 1");
			Assert.Equal(1f, game.Get<UIPanel>("Panel - Options").alpha);
		}
	}
}
