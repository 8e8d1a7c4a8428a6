/*
 * Builds creatures, a nest, a rose enemy, a force field, an HP counter, an egg and save samples
 * from GameRun commands, then checks how they behave against the player and the level. Creature
 * lays out a head under a root the way the player prefab is laid out, and returns its
 * SparklePlayer after one frame, so Start has run. Hold then keeps that head 0.9 units in front of
 * the player to force contact. LayOutSamples prepares a door and a sample object for the save
 * tests, whose S and L keys store and restore the level. Each test owns one GameRun inside a using
 * block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WorldTests
	{
		/// <summary>Lays out a creature as the player prefab is laid out (root, head with body, trigger and
		/// solid spheres, sparkle, controller, one-link tail, pawn; a look target with a child),
		/// then the extra lines, then lets its Start run.</summary>
		static SparklePlayer Creature(GameRun game, string name, string control, string tag, int level, string at, params string[] extra)
		{
			// Objects are named from the given name, so Fish gives FishHead, FishLook, FishDot and
			// FishTail, and an @ value sets a field to the object of that name. The first
			// SphereCollider on the head is made a trigger, and the second stays solid.
			string h = name + "Head";
			game.Do("new " + name, "new " + h + " " + name, "new " + name + "Look " + name, "new " + name + "Dot " + name + "Look",
				"new " + name + "Tail " + name, "add " + name + "Tail MeshFilter", "new Pawn " + h,
				"add " + h + " Rigidbody", "set " + h + " Rigidbody.useGravity false",
				"add " + h + " SphereCollider", "set " + h + " SphereCollider.isTrigger true", "add " + h + " SphereCollider",
				"add " + h + " SparkleController", "set " + h + " SparkleController.controllType " + control,
				"set " + h + " SparkleController.lookTarget @" + name + "Look", "set " + h + " SparklePlayer.startLevel " + level,
				"add " + h + " SparkleTail", "set " + h + " SparkleTail._player @" + h, "set " + h + " SparkleTail.head @" + h,
				"set " + h + " SparkleTail.playerRoot @" + name, "set " + h + " SparkleTail.chains @" + name + "Tail",
				"tag " + h + " " + tag, "move " + name + " " + at);
			// Extra lines run after the layout but before the frame, so anything they add is
			// already there when Start runs.
			game.Do(extra);
			game.Do("frames 1");
			return game.Get<SparklePlayer>(h);
		}

		/// <summary>Keeps the creature's head against the player's for some frames or until it dies.</summary>
		static void Hold(GameRun game, SparklePlayer creature, int frames)
		{
			// The head is moved back in front of the player every frame, and the loop stops early
			// once the creature dies, so a kill ends the hold.
			for (int i = 0; i < frames && creature.player.alive; i++)
			{
				creature.transform.position = game.Player.transform.position + Vector3.forward * 0.9f;
				game.Do("frames 1");
			}
		}

		[Fact]
		public void CreatureSteersToAnElementAndEatsIt()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel();
				// A sonar child with a 20-unit trigger radius lets the fish sense its
				// surroundings. Food at 21,0,30 is about 10 units from the fish at 20,0,20, well
				// inside that radius.
				SparklePlayer fish = Creature(game, "Fish", "Demo", "AI_Passive", 0, "20 0 20", "new Sonar Fish", "add Sonar SparkleAISonar",
					"set Sonar SphereCollider.isTrigger true", "set Sonar SphereCollider.radius 20", "add Sonar Rigidbody",
					"set Sonar Rigidbody.isKinematic true", "set Sonar SparkleAISonar.player @FishHead", "set Sonar SparkleAISonar.controller @FishHead");
				Assert.Equal(Vector3.one * fish.player.stats.absorptionRange, fish.transform.localScale);   // uniform, like the player's
				// Element 1 counts as red experience, credited to the fish and not to the player.
				game.Do("new Food", "add Food SparkleCollectable", "set Food SparkleCollectable.elementIndex 1", "move Food 21 0 30", "wait 4");
				Assert.Null(GameObject.Find("Food"));
				Assert.Equal(1, fish.player.redExperience);
				Assert.Equal(0, game.Block.player.redExperience);
			}
		}

		[Fact]
		public void AggressiveCreatureHitsOncePerDelayNeverWhileImmuneAndAWeakerPlayerCannotHurtIt()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel();
				SparklePlayer shark = Creature(game, "Shark", "AI_Aggressive", "AI_Aggressive", 5, "100 0 100");
				Assert.True(shark.isAggressive);
				game.Do("set SharkHead SparklePlayer.absorbCounter 0");
				// Fifty frames of contact should cost about one hit, and the later step shows that
				// one hit is 15 HP.
				Hold(game, shark, 50);
				Assert.InRange(game.Block.player.currentHp, 85, 86);
				// While the player is immune, 90 more frames must not cost a hit, and the higher
				// range allows HP to rise in the meantime.
				game.Do("set GAME/PLAYER/Head SparklePlayer.isUnderImmuneSkill true");
				Hold(game, shark, 90);
				Assert.InRange(game.Block.player.currentHp, 86, 88);
				int before = game.Block.player.currentHp;
				game.Do("set GAME/PLAYER/Head SparklePlayer.isUnderImmuneSkill false");
				// Once immunity is cleared, the next hit lands within three frames for exactly 15,
				// while the weaker player leaves the shark at 100.
				Hold(game, shark, 3);
				Assert.Equal(before - 15, game.Block.player.currentHp);
				Assert.Equal(100, shark.player.currentHp);
			}
		}

		[Fact]
		public void KillingACreatureRewardsOneLevelOnceAndFadesItOut()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel();
				SparklePlayer crab = Creature(game, "Crab", "Demo", "AI_Passive", 0, "100 0 100");
				// Ten HP lets the player kill the crab during the hold.
				crab.player.currentHp = 10;
				Hold(game, crab, 90);
				Assert.True(game.Logged("Killing opponent: CrabHead"));
				Assert.Equal(1, game.Block.player.level);
				// The kill grants level 1 by raising lifetime absorption to at least the curve's
				// value at 1.
				Assert.True(game.Block.player.lifeTimeAbsorption >= (int)SparkleData.instance.data.experienceCurve.Evaluate(1));
				// A second kill through remoteKill must not grant another level. A second later
				// the crab is part-faded, below 0.9 alpha, and after one more second it is gone.
				game.Do("call CrabHead remoteKill", "wait 1");
				Assert.Equal(1, game.Block.player.level);
				Renderer faded = game.Find("Crab").GetComponentsInChildren<Renderer>()[0];
				Assert.InRange(faded.material.GetColor("_TintColor").a, 0f, 0.9f);
				game.Do("wait 1");
				Assert.Null(GameObject.Find("Crab"));
				game.Block.player.lifeTimeAbsorption = 1000;   // already past the next level's need
				// Blue experience is read before the eel is killed, so the reward from that kill
				// alone can be measured.
				int blue = game.Block.player.blueExperience;
				SparklePlayer eel = Creature(game, "Eel", "Demo", "AI_Passive", 0, "100 0 100");
				eel.player.currentHp = 10;
				Hold(game, eel, 90);
				Assert.True(game.Logged("Killing opponent: EelHead"));
				Assert.Equal(blue + 1, game.Block.player.blueExperience);   // a bonus, never a loss
			}
		}

		[Fact]
		public void NestWakesItsSpeciesOnlyWhenThePlayerEntersOnItsLayer()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel();
				// The nest's trigger radius is 5 and its layer starts at 1, and the bug turns
				// toward its own child as a target.
				game.Do("new Nest", "add Nest SphereCollider", "set Nest SphereCollider.isTrigger true", "set Nest SphereCollider.radius 5",
					"add Nest SZero_movableManager", "set Nest SZero_movableManager.myLayer 1", "new Bug Nest", "new BugAim Bug",
					"add Bug SZero_movableSpecie", "set Bug SZero_movableSpecie.targetRotation @BugAim", "move Nest 60 0 60", "frames 1");
				SZero_movableSpecie bug = game.Get<SZero_movableSpecie>("Bug");
				// Entering while the nest is on layer 1 leaves the bug idle. On layer 0 the same
				// entry wakes it, and leaving puts it back to rest.
				game.Do("move GAME/PLAYER/Head 60 0 60", "frames 3");
				Assert.False(bug.working);
				game.Do("move GAME/PLAYER/Head -60 0 -60", "frames 3", "set Nest SZero_movableManager.myLayer 0",
					"move GAME/PLAYER/Head 60 0 60", "frames 3");
				Assert.True(bug.working);
				game.Do("move GAME/PLAYER/Head -60 0 -60", "frames 3");
				Assert.False(bug.working);

				// The rose root gets spike and collectable templates, and after placement it is
				// turned 90 degrees and doubled in size.
				game.Do("new Rose", "new Spike", "new Gem", "add Rose SZero_roseEnemyRoot", "set Rose SZero_roseEnemyRoot.spikeObject @Spike",
					"set Rose SZero_roseEnemyRoot.collectable @Gem", "move Rose 300 0 300");
				Transform rose = game.Find("Rose").transform;
				rose.rotation = Quaternion.Euler(0, 90, 0);   // a rose root placed turned and scaled
				rose.localScale = Vector3.one * 2;
				game.Do("wait 9.5");   // bobs for 5 s, then its spikes reach out 5 further along their own up
				// Eight spikes end up as children, each 6 units from the root along its own up,
				// checked to one decimal place.
				Assert.Equal(8, rose.childCount);
				Assert.All(rose.Cast<Transform>(), s => Assert.Equal(6f, Vector3.Dot(s.position - rose.position, s.up), 1));
			}
		}

		[Fact]
		public void ForceFieldPushesAndHurtsOnlyThePlayerWhenPlayerOnly()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel();
				Vector3 p = game.Player.transform.position;
				// The field sits on the player, and the rock sits 4 units to the side, inside the
				// 10-unit radius.
				string at = p.x + " 0 " + p.z, rockAt = (p.x + 4) + " 0 " + p.z;
				game.Do("new Field", "add Field SphereCollider", "set Field SphereCollider.isTrigger true", "set Field SphereCollider.radius 10",
					"add Field SparkleForceField", "set Field SparkleForceField.containsDamage true", "set Field SparkleForceField.damage 10",
					"new Rock", "add Rock Rigidbody", "set Rock Rigidbody.useGravity false", "add Rock SphereCollider",
					"move Rock " + rockAt, "move Field " + at, "wait 1.1");
				Rigidbody rock = game.Get<Rigidbody>("Rock");
				// While playerOnly is still set, only the player is pushed along z and hurt, and
				// the rock stays still.
				Assert.True(game.Player.rigidbody.velocity.z > 5f);
				Assert.Equal(Vector3.zero, rock.velocity);
				Assert.True(game.Block.player.currentHp <= 82);
				// Moving the rock out and back lets it enter the field again once playerOnly is
				// off.
				game.Do("set Field SparkleForceField.playerOnly false", "move Rock 300 0 300", "frames 2", "move Rock " + rockAt, "wait 1.1");
				Assert.True(rock.velocity.z > 5f);
				game.Find("Field").transform.localScale = Vector3.one * 3;   // a 30-unit field, weaker towards its edge
				// The rock is placed 20 units out in the 30-unit field and its velocity is
				// cleared, so the push measured after 1.1 s comes only from the weaker force near
				// the edge.
				game.Do("set Field SparkleForceField.distanceRelative true", "move Rock 300 0 300", "frames 2", "move Rock " + (p.x + 20) + " 0 " + p.z);
				rock.velocity = Vector3.zero;
				game.Do("wait 1.1");
				Assert.InRange(rock.velocity.z, 0.1f, 5f);   // pushed, not pulled
			}
		}

		[Fact]
		public void HPCounterCallsOnceAtItsTargetAndCallsHatchEggsAndKillSquids()
		{
			using (GameRun game = new GameRun())
			{
				game.InLevel();
				// The counter is set to call hit on the squid object, with a target value of 2.
				game.Do("new Squid", "add Squid specieSquid", "new Counter", "add Counter SparkleHPOCounter",
					"set Counter SparkleHPOCounter.HPOtargetValue 2", "set Counter SparkleHPOCounter.callObject @Squid",
					"set Counter SparkleHPOCounter.call hit");
				SparklePlayer crab = Creature(game, "Crab", "Demo", "AI_Passive", 0, "200 0 200", "new Shell Crab", "new Claw1 Crab",
					"new Claw2 Shell", "new Claw3 Shell", "add Claw1 SparkleHPObject", "add Claw2 SparkleHPObject", "add Claw3 SparkleHPObject",
					"set CrabHead SparklePlayer.counter @Counter");
				// The three claws register as HP objects. Claw2 and Claw3 sit under Shell, so
				// disabling Shell removes both at once.
				Assert.Equal(3, crab.objectHP.Count);
				game.Do("active Claw1 false", "frames 1");
				Assert.Equal(2, crab.objectHP.Count);
				// One lost claw does not yet trigger the call. Losing the shell's two claws does,
				// so the squid is hit exactly once and destroyed, and the crab is no longer alive.
				Assert.False(game.Logged("Squid killed"));
				game.Do("active Shell false", "frames 1");
				Assert.Single(game.Log.Where(l => l.Contains("Squid killed")));
				Assert.Null(GameObject.Find("Squid"));
				Assert.False(crab.player.alive);

				game.Do("new Egg", "add Egg MeshFilter", "add Egg MeshRenderer", "add Egg SparkleCollectable",
					"set Egg SparkleCollectable.enabled false", "add Egg sparkleQuestEgg", "frames 1", "call Egg call hatch", "frames 1");
				Assert.NotNull(game.Find("Egg").GetComponent<MeshRenderer>());
				game.Do("call Egg call transformToCollectable", "frames 1");
				Assert.Null(game.Find("Egg").GetComponent<MeshRenderer>());
				Assert.True(game.Get<SparkleCollectable>("Egg").enabled);
			}
		}

		static void LayOutSamples(GameRun game)
		{
			// Builds a door with an identifier, a body and a saver that targets it, and a sample
			// carrying each component the save tests check.
			game.Do("new Door", "add Door UniqueIdentifier", "add Door Rigidbody", "set Door Rigidbody.useGravity false", "add Door OpenDoor",
				"new Saver", "add Saver SaveAndLoad", "set Saver SaveAndLoad.theObject @Door",
				"new Sample", "add Sample UniqueIdentifier", "add Sample MeshRenderer", "add Sample RenameObject", "add Sample CreateTexture",
				"add Sample AdditionalDataStorage", "add Sample DeleteComponent", "add Sample DeletedComponent", "frames 1");
		}

		[Fact]
		public void SKeyStoresTheLevelAndLKeyPutsItBack()
		{
			using (GameRun game = new GameRun())
			{
				LayOutSamples(game);
				// Once started, RenameObject gives the sample a numeric name. DeletedComponent is
				// gone, the storage holds data and the material uses Transparent/Diffuse.
				Assert.Null(GameObject.Find("Sample"));
				GameObject sample = Object.FindObjectOfType<RenameObject>().gameObject;
				Assert.True(int.TryParse(sample.name, out _));
				Assert.Null(sample.GetComponent<DeletedComponent>());
				Assert.NotNull(sample.GetComponent<AdditionalDataStorage>().data);
				Assert.Equal("Transparent/Diffuse", sample.renderer.material.shader.name);
				// S stores the level. The door is then moved and deactivated, and L brings it back
				// active, at height 0 and close to where it started.
				game.Do("key B", "key S", "move Door 5 5 5", "active Door false", "key L");
				Transform door = game.Find("Door").transform;
				Assert.True(door.gameObject.activeSelf);
				Assert.InRange(door.position.z, 0.1f, 1f);
				Assert.Equal(0f, door.position.y);
			}
		}

		[Fact]
		public void SamplesMadeAgainByLoadingSkipTheirFreshStartWork()
		{
			using (GameRun game = new GameRun())
			{
				LayOutSamples(game);
				GameObject sample = Object.FindObjectOfType<RenameObject>().gameObject;
				string saved = sample.name;
				// The destroyed sample is made again by L under its saved numeric name, as a new
				// object.
				game.Do("key S");
				Object.Destroy(sample);
				game.Do("frames 1", "key L");
				GameObject again = game.Find(saved);
				Assert.NotSame(sample, again);
				Assert.NotNull(again.GetComponent<RenameObject>());
				// The loaded copy skips its fresh-start work, so it has no storage data and no
				// transparent shader.
				Assert.Null(again.GetComponent<AdditionalDataStorage>().data);
				Assert.NotEqual("Transparent/Diffuse", again.renderer.material.shader.name);
				// A freshly added RenameObject still renames its object when it starts.
				game.Do("new Fresh", "add Fresh RenameObject", "frames 1");
				Assert.Null(GameObject.Find("Fresh"));
			}
		}
	}
}
