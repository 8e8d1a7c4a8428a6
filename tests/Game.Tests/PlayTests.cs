/*
 * Plays the game end to end through GameRun. Each test loads level 0, feeds scripted commands to
 * game.Do (mouse, touches, keys, waits, frame steps, calls and field sets), then checks the
 * player's components, the save block, UI widgets, sound channels and log lines. Drop builds
 * collectables at the player's head the same way each time, so absorption timing is repeatable.
 * Mix presses the gene mixer's buttons in the order the game needs: Init first, then the ups, then
 * createGene. Each GameRun is disposed at the end of its test, and InLevel must run before
 * anything reads game.Player or game.Block.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using SparkleGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Swim, absorb and level up, create a gene, use the skill, end of the game.</summary>
	public class PlayTests
	{
		/// <summary>A collectable laid out like the level editor does, at the player's position plus an offset.</summary>
		static GameObject Drop(GameRun game, string name, int element, float dx = 0)
		{
			// The spot is taken from the player's current transform, so dx = 0 puts the
			// collectable on the head and dx = 3.5 puts it 3.5 units to the player's right,
			// whatever way the player faces.
			Vector3 p = game.Player.transform.position + game.Player.transform.right * dx;
			// The commands run in order: the object must exist before components are added to it,
			// and the element index is set before the move places it. The invariant culture writes
			// the coordinates with a dot on any machine.
			game.Do("new " + name, "add " + name + " SphereCollider", "add " + name + " SparkleCollectable",
			"set " + name + " SparkleCollectable.elementIndex " + element,
			string.Format(CultureInfo.InvariantCulture, "move {0} {1} {2} {3}", name, p.x, p.y, p.z));
			// Callers keep this reference and later test it against null, because a destroyed
			// Unity object compares equal to null once it has been absorbed.
			return game.Find(name);
		}
		/// <summary>
		/// Counts the soundPlayer channels still playing a clip with this name, so an effect fired
		/// twice in quick succession counts as 2.
		/// </summary>
		static int Playing(string clip) { return soundPlayer.instance.channels.Count(c => c.isPlaying && c.clip != null && c.clip.name == clip); }
		static string Label(GameRun game, string name) { return game.Get<UILabel>(name).text; }
		/// <summary>The gene mixer opened (Init), an up button per letter (r, g, b), then createGene.</summary>
		static void Mix(GameRun game, string ups, bool create = true)
		{
			// Init has to come first, because the up buttons and createGene below act on the state
			// it sets up.
			game.Do("call GeneMixer Init");
			// Each letter maps to one button, r to upRed, g to upGreen and any other letter to
			// upBlue, so "rgg" presses upRed once and upGreen twice.
			foreach (char c in ups) game.Do("call GeneMixer up" + (c == 'r' ? "Red" : c == 'g' ? "Green" : "Blue"));
			// The two frames let the new gene take effect before the caller makes its asserts.
			if (create) game.Do("call GeneMixer createGene", "frames 2");
		}

		[Fact]
		public void SwimSteersWithTheMouseAutoSwimsAndPinchChangesLayer()
		{
			using GameRun game = new GameRun();
			game.InLevel(0);
			Transform head = game.Player.transform, look = game.Player.lookTarget;
			// The click at screen point 900,200 is expected to set the look target on the world
			// plane, not on the player.
			game.Do("mousepos 900 200", "mouse 0 60");
			Assert.InRange(look.position.y, -0.1f, 0.1f);   // the click hit worldPlane
			// A dot product above 0.9 means the head faces the look target within about 26
			// degrees.
			Assert.True(Vector3.Dot(head.forward, (look.position - head.position).normalized) > 0.9f);
			game.Do("call GAME toggleSwim");
			Assert.True(game.Player.autoSwim);
			Color icon = game.Get<UISprite>("UISlicedSprite_AutoSwim").color;
			// The icon's RGB must lie within 0.01 of the colour that shows auto swim is on.
			Assert.True(Vector3.Distance(new Vector3(0.62f, 1f, 0.2f), new Vector3(icon.r, icon.g, icon.b)) < 0.01f);   // green
			Vector3 before = head.position;
			game.Do("wait 1");
			// With no input, auto swim must carry the head more than 3 units in one second.
			Assert.True(Vector3.Distance(before, head.position) > 3f);
			// A two-finger pinch: the fingers start at 100,100 and 400,400, about 424 pixels
			// apart, move in to 200,200 and 300,300, about 141 apart, and then lift. Layer changes
			// are allowed first, because they are off after a level load.
			game.Do("set GAME/PLAYER/Head SparkleController.canChangeLayer true",
				"touches 100 100 400 400", "frames 2", "touches 200 200 300 300", "frames 2", "touches", "wait 3");
			Assert.Equal(1, game.Player.currentLayer);
			Assert.Equal(25f, game.Find("worldPlane").transform.position.y, 2);
			Assert.Equal(sparkleControllerType.Player, game.Player.controllType);   // arrived at the new layer
			// Holding W is checked only for where it puts the look target relative to the head,
			// not for movement.
			game.Do("key W 30");
			Assert.InRange(look.position.z - head.position.z, 0.5f, 1.5f);   // W steers ahead along +z
		}

		[Fact]
		public void LayerChangeNeedsPermissionAndStaysWithinTheLevelsLayers()
		{
			using GameRun game = new GameRun();
			game.InLevel(0);   // lvl0 has one layer above 0
			Transform plane = game.Find("worldPlane").transform;
			// The same pinch as in the swim test, but with no permission set, so the layer must
			// stay at 0.
			game.Do("touches 100 100 400 400", "frames 2", "touches 200 200 300 300", "frames 2", "touches", "frames 2");
			Assert.Equal(0, game.Player.currentLayer);   // canChangeLayer is off after a level load
			game.Do("call GAME/PLAYER/Head goDown");     // the playerDown action key at layer 0
			Assert.Equal(0f, plane.position.y, 2);
			// The second goUp comes after the first climb has finished and must leave the player
			// on layer 1, the top of this level.
			game.Do("call GAME/PLAYER/Head goUp", "wait 3", "call GAME/PLAYER/Head goUp", "wait 1");
			Assert.Equal(1, game.Player.currentLayer);
			Assert.Equal(25f, plane.position.y, 2);
			// Achievement slot 2 is the one a layer change unlocks.
			Assert.True(game.Block.currentBlockAchivements[2].unlocked);
			game.Do("call GAME/PLAYER/Head goDown", "wait 3");
			Assert.Equal(0, game.Player.currentLayer);
			Assert.Equal(0f, plane.position.y, 2);
			// After going back down, scene child 0 is active and child 2 is not.
			Assert.True(game.Find("GAME/SCENE/Game/0").activeSelf);
			Assert.False(game.Find("GAME/SCENE/Game/2").activeSelf);
			game.Do("wait 2");   // landed; a ledge on layer 12 just above the head turns the next climb back
			// Zeroing the velocity keeps leftover motion from the descent from carrying the head
			// out from under the ledge.
			game.Player.rigidbody.velocity = Vector3.zero;
			// The head is set back to height 0 at its own x and z. A 200 by 1 by 200 box on
			// physics layer 12, centred at height 3, then covers it from above, and the goUp that
			// follows must be turned back.
			game.Do(string.Format(CultureInfo.InvariantCulture, "move GAME/PLAYER/Head {0} 0 {1}", game.Player.transform.position.x, game.Player.transform.position.z),
				"new Ledge", "add Ledge BoxCollider", "layer Ledge 12", "set Ledge BoxCollider.size 200,1,200", "move Ledge 0 3 0", "call GAME/PLAYER/Head goUp", "wait 3");
			Assert.Equal(0, game.Player.currentLayer);
			Assert.Equal(0f, plane.position.y, 2);
			Assert.Equal(sparkleControllerType.Player, game.Player.controllType);
		}

		[Fact]
		public void AbsorbingElementsGivesExperienceAndLevelsUp()
		{
			using GameRun game = new GameRun();
			game.InLevel(0);
			// The starting tail length, so the level-up can be checked as exactly one more chain.
			int chains = game.Player.GetComponent<SparkleTail>().chains.Count;
			game.Do("move GAME/PLAYER/Head 0 0 0", "frames 3");
			Assert.True(game.Player.transform.position.magnitude < 0.1f);   // the menus stand apart from the level
			game.Do("move GAME/PLAYER/Head 0 0 20", "frames 1");
			// With the head at 0,0,20, Far ends up 16 units away at 0,0,4 and Red0 6 units away at
			// 6,0,20, so the red radar must point at Red0.
			Drop(game, "Far", 1);
			GameObject red = Drop(game, "Red0", 1);
			game.Do("move Far 0 0 4", "move Red0 6 0 20", "frames 3");
			// Element index 1 gives the red element tag.
			Assert.Equal("redElement", red.tag);
			Transform arrow = game.Find("RadarRed").transform;
			Assert.Equal(Vector3.one, arrow.localScale);
			Assert.True(Vector3.Dot(arrow.forward, (red.transform.position - arrow.position).normalized) > 0.99f);   // the nearest to the player
			// Putting Red0 on the head gives it one second to be absorbed.
			game.Do("move Red0 0 0 20", "wait 1");
			Assert.True(red == null);
			Assert.Equal(1, game.Block.player.redExperience);
			// Each of these collectables is dropped on the head with no offset.
			for (int i = 1; i < 5; i++) Drop(game, "Red" + i, 1);   // four on the head: their contacts don't fling it out of reach
			game.Do("wait 1.2");
			Assert.Equal(2, game.Block.player.redExperience);
			// One more red absorption has to raise the player to level 1 and unlock achievement
			// slot 0.
			Drop(game, "Red5", 1);
			game.Do("wait 1.2");
			Assert.Equal(1, game.Block.player.level);
			Assert.Equal(chains + 1, game.Player.GetComponent<SparkleTail>().chains.Count);
			Assert.True(game.Block.currentBlockAchivements[0].unlocked);
			Assert.True(game.Logged("Social.ReportProgress"));
		}

		[Fact]
		public void ExperienceCurveGivesOneLevelPerCheckUpToFifty()
		{
			using GameRun game = new GameRun();
			game.InLevel(0);
			Player p = game.Block.player;
			p.lifeTimeAbsorption = 2;   // the curve asks 3 for level 1
			game.Do("call GAME/PLAYER/Head checkExperience");
			Assert.Equal(0, p.level);
			// A large lifetime total still raises the level by only one per checkExperience call.
			p.lifeTimeAbsorption = 1000;   // enough for many levels, one a check
			game.Do("call GAME/PLAYER/Head checkExperience");
			Assert.Equal(1, p.level);
			// Raising the level from 4 to 5 must also move the global game state to 1 and unlock
			// achievement slot 1.
			p.level = 4;
			game.Do("call GAME/PLAYER/Head checkExperience");
			Assert.Equal(5, p.level);
			Assert.Equal(1, SZero_Game.instance.gameState);   // the reef gate opens at 5
			Assert.True(game.Block.currentBlockAchivements[1].unlocked);
			// At level 50, even 100000 lifetime absorption does not raise the level.
			p.level = 50;
			p.lifeTimeAbsorption = 100000;
			game.Do("call GAME/PLAYER/Head checkExperience");
			Assert.Equal(50, p.level);
		}

		[Fact]
		public void CreatingAGeneSpendsPointsRecalculatesStatsAndMutates()
		{
			using GameRun game = new GameRun();
			game.InLevel(0);
			// Four green points against a cost of 3 at level 0 leave one point over.
			game.Block.player.greenExperience = 4;
			SparkleTail tail = game.Player.GetComponent<SparkleTail>();
			Transform oldLink = tail.chains[0];
			// The mixer is opened without creating a gene, so the labels can be read first.
			Mix(game, "", false);
			Assert.Equal(new[] { "4", "3" }, new[] { "greenAvailable", "neededPoints" }.Select(n => Label(game, n)));
			// Three ups move green from available to selected: 4 available becomes 1, and 3 needed
			// becomes 0.
			game.Do("call GeneMixer upGreen", "call GeneMixer upGreen", "call GeneMixer upGreen");
			Assert.Equal(new[] { "3", "1", "0" }, new[] { "greenSelected", "greenAvailable", "neededPoints" }.Select(n => Label(game, n)));
			// Green raises defence, shown by the up sprite, and leaves speed unchanged, shown by
			// the still sprite.
			Assert.Equal("mixer_statUp", game.Get<UISprite>("statDefenceSignature").spriteName);
			Assert.Equal("mixer_statStill", game.Get<UISprite>("statSpeedSignature").spriteName);
			game.Do("call GeneMixer createGene", "frames 2");
			Player p = game.Block.player;
			Assert.Single(p.genotype);
			// The 3 selected points are spent from green experience, 4 - 3 = 1, and counted as
			// used.
			Assert.Equal(new[] { 1, 3 }, new[] { p.greenExperience, p.usedGreenPoints });
			Assert.Equal(sparkleType.Green, p._type);
			// Only the skill that belongs to a green gene is left enabled.
			Assert.Equal(new[] { "immuneToAll" }, game.Player.GetComponents<SparkleSkill>().Where(k => k.enabled).Select(k => k.GetType().Name));
			Assert.Equal(5f + 3f, p.stats.defence, 3);   // 3 green x 3 defence, scaled by the cost once
			// Scale and drag are taken from the stats recalculated after the gene.
			Assert.Equal(Vector3.one * p.stats.absorptionRange, game.Player.transform.localScale);
			Assert.Equal(p.stats.friction, game.Player.rigidbody.drag);
			Assert.True(oldLink == null);   // the tail was rebuilt
		}

		[Fact]
		public void GeneMixerRefusesWithoutPointsAndMutationNeedsAStrictMajority()
		{
			using GameRun game = new GameRun();
			game.InLevel(0);
			Player p = game.Block.player;
			p.redExperience = 2;
			p.blueExperience = 1;
			// With red 2 and blue 1, createGene with nothing selected plays the error sound once.
			game.Do("call GeneMixer Init", "call GeneMixer createGene");   // nothing selected yet
			Assert.Equal(1, Playing("errorSFX"));
			// downRed with nothing selected fails. The first two upRed presses use the 2 red
			// points, and the third fails, so three error sounds play together.
			game.Do("call GeneMixer downRed", "call GeneMixer upRed", "call GeneMixer upRed", "call GeneMixer upRed");
			Assert.Equal(3, Playing("errorSFX"));   // no red left to select: down with none, third up
			Assert.Empty(p.genotype);
			// 2 red and 1 blue cover the cost of 3, and the red majority makes the type Red.
			game.Do("call GeneMixer upBlue", "call GeneMixer createGene");   // 2 red + 1 blue: Red, with the speed burst
			Assert.Equal(sparkleType.Red, p._type);
			Assert.Equal(new[] { "speedBurst" }, game.Player.GetComponents<SparkleSkill>().Where(k => k.enabled).Select(k => k.GetType().Name));
			// Waiting 3.2 seconds lets the skill cooldown pass, and the two mouse presses are the
			// double-click that fires the skill.
			game.Do("wait 3.2", "mouse 0", "mouse 0", "frames 10");
			Assert.True(game.Player.rigidbody.velocity.magnitude > 10f);   // the burst pushes the player ahead
			p.level = 9;   // needs 4 points: half the level, at least 3
			p.redExperience = 1;
			p.greenExperience = 4;
			// r selects the one red point and the first three g presses add 3 green, which covers
			// the cost of 4, so the fourth g is refused.
			Mix(game, "rgggg", false);   // the last green is refused: the cost is covered
			Assert.Equal("3", Label(game, "greenSelected"));
			game.Do("call GeneMixer createGene");
			// The second gene is added to the first rather than replacing it.
			Assert.Equal(2, p.genotype.Count);
			Assert.Equal(sparkleType.Blue, p._type);   // red 3, green 3, blue 1: a tie gives Blue
			// Blue as the type turns on the swallow component.
			Assert.True(game.Player.GetComponent<elementSwallow>().enabled);
		}

		[Fact]
		public void DoubleClickAfterCooldownSwallowsAndTheIndicatorReturns()
		{
			using GameRun game = new GameRun();
			game.InLevel(0);
			// Three blue points make a Blue gene with the swallow skill.
			game.Block.player.blueExperience = 3;
			Mix(game, "bbb");
			// The wait lets the cooldown run out before the skill is used.
			game.Do("wait 3.2");
			GameObject indicator = game.Find("skillIndicator");
			// The target is dropped 3.5 units to the player's right, off the head, so only the
			// swallow can reach it.
			GameObject red = Drop(game, "Far", 1, 3.5f);
			// The double-click at 400,300 starts the swallow, and the skill indicator hides while
			// the skill is in use.
			game.Do("mousepos 400 300", "mouse 0", "mouse 0");
			Assert.True(game.Player.GetComponent<SparklePlayer>().isSwallowing);
			Assert.False(indicator.activeSelf);
			game.Do("wait 2");
			Assert.True(red == null);
			Assert.Equal(1, game.Block.player.redExperience);
			// The indicator comes back when the next cooldown ends, together with its sound.
			game.Do("wait 1.5");
			Assert.True(indicator.activeSelf);
			Assert.Equal(1, Playing("skillCooldownEndSFX"));
		}

		[Fact]
		public void SkillWaitsForItsCooldownAndPauseAndImmunityBlocksDamage()
		{
			using GameRun game = new GameRun();
			game.InLevel(0);
			game.Block.player.greenExperience = 3;
			Mix(game, "ggg");
			// A double-click straight after creating the gene does nothing, because the cooldown
			// has not run yet.
			game.Do("mouse 0", "mouse 0");
			SparklePlayer sparkle = game.Player.GetComponent<SparklePlayer>();
			Assert.False(sparkle.isUnderImmuneSkill);   // cooldown not run yet
			game.Do("wait 3.2");
			// Pausing the player also blocks the skill, even once the cooldown is over.
			SparkleGameManager.instance.isPlayerPaused = true;
			game.Do("mouse 0", "mouse 0");
			Assert.False(sparkle.isUnderImmuneSkill);   // paused
			SparkleGameManager.instance.isPlayerPaused = false;
			game.Do("mouse 0", "mouse 0");
			Assert.True(sparkle.isUnderImmuneSkill);
			int hp = sparkle.player.currentHp;
			// While immune, 30 damage leaves the HP unchanged.
			game.Do("call GAME/PLAYER/Head takeDamage 30");
			Assert.Equal(hp, sparkle.player.currentHp);
			// After 5.2 seconds the immunity has ended, so the same damage lowers the HP.
			game.Do("wait 5.2", "call GAME/PLAYER/Head takeDamage 30");
			Assert.False(sparkle.isUnderImmuneSkill);
			Assert.True(sparkle.player.currentHp < hp);
		}

		[Fact]
		public void ReachingLevelFiftyShowsTheEndAndTheOutroResetsTheGame()
		{
			using GameRun game = new GameRun();
			game.InLevel(0);
			// One red absorption takes the lifetime red total from 1499 to 1500.
			game.Block.player.level = 49;
			game.Block.player.lifeTimeRedAbsorption = 1499;   // the curve asks 1500 for level 50
			Drop(game, "Last", 1);
			game.Do("wait 1");
			Assert.True(game.Logged("Social.ReportProgress YOUR_ACHIEVEMENT_ID_11 100"));   // level 50
			Assert.Equal(51, game.Block.player.level);
			// The end entity, achievement slot 10 and the outro movie all follow the level-up.
			Assert.True(game.Find("EndEntity").activeSelf);
			Assert.True(game.Block.currentBlockAchivements[10].unlocked);
			Assert.True(game.Logged("PlayFullScreenMovie: Sparkle_Zero_Outro.mp4"));
			SpriteRenderer text1 = game.Get<SpriteRenderer>("EndText1");
			// The first end text fades in within three seconds.
			game.Do("wait 3");
			Assert.True(text1.color.a > 0.5f);
			game.Do("wait 9");
			// Every looping channel still playing must be below half volume, and at least one must
			// still be playing.
			AudioSource[] loops = soundPlayer.instance.channels.Where(c => c.loop && c.isPlaying).ToArray();
			Assert.True(loops.Length > 0 && loops.All(c => c.volume < 0.5f));   // the music fades
			game.Do("wait 7");
			// After the outro, slot 0 is saved with the new level and the game returns to the slot
			// menu without a player.
			string save = File.ReadAllText(Path.Combine(game.DataPath, "SaveStates", "Slot_0.sav"));
			Assert.Contains("\"level\":51", save);
			Assert.NotNull(GameObject.Find("SlotMenu"));
			Assert.Null(GameObject.Find("PLAYER"));
		}
	}
}
