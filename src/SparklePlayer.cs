/*
 * Drives one character, either the main player or an AI opponent, as chosen by playerInstance.
 * Start fetches the collider, tail and controller, then runs initializePlayer or initializeAI to
 * set stats, level, tail segments and collider radius. absorbCounter is a shared cooldown: above
 * zero it blocks eating in OnTriggerStay (unless swallowing) and attacks in OnCollisionStay.
 * Update counts it down and broadcasts toggleElements when it crosses zero. Eating adds experience
 * and calls checkExperience, which levels up and grows the tail; damage goes through takeDamage,
 * and running out of HP or objectHP entries calls kill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SparkleGame;

public class SparklePlayer : MonoBehaviour 
{
	SparkleTail tail;
	SparkleController controller;
	public int startLevel = 5;
	public int segmentsID = -1;	// used to adjust imager on segments in SparkleTail (only ID of specie to which this prefab belongs to)
	
	/// <summary>
	/// Seconds left before this character may eat or attack again. Start seeds it randomly between
	/// 0 and absorptionDelay so characters begin out of step, and Update drives it toward zero.
	/// </summary>
	public float absorbCounter = 0.0f;
	
	/// <summary>
	/// Transforms registered through addHPO; once removeHPO empties the list, the character is
	/// killed. With isImmune set, trigger contacts from these transforms are ignored.
	/// </summary>
	public List<Transform> objectHP = new List<Transform>();
	
	public int specieIndex = 0;
	public Player player = new Player();			// compund of all info about player char (be it AI or Main Character)
	public bool playerInstance = false;
	public bool isAggressive = false;
	public Transform passiveCollectableTarget = null;
	
	public bool isInterestInEggs = true;	// Passive AI opponents interested gain experience from eggs independend of their color (useful for some quests)
	/// <summary>
	/// Remembers which side of zero absorbCounter was on at the last broadcast, so toggleElements
	/// is sent once per crossing rather than every frame.
	/// </summary>
	bool elementsToggled = true;
	
	Animator animator;
	
	public bool isSwallowing = false;	// specific type of absorption without limits which occurs when eating in blue skill
	public bool isImmune = false;		// character don't loose HP when collides with others
	public bool isInterestInElements = true;	// if set to false character will pass through colors without effects on him ( AI will not eat them too)
	public bool isUnderImmuneSkill = false;
	
	public GameObject additionalDeathSpawn;
	
	public bool levelReward = true;
	public bool neededToFinishGame = true;	// diffrentiate opponents needed to win
	
	/// <summary>
	/// Set in OnApplicationQuit so kill does nothing while the scene is being torn down.
	/// </summary>
	bool isShuttingDown = false;
	SphereCollider myCollider;
	
	public bool inviolableAI = false;	// if checked, character isn't eating or attacking
	
	public SparkleHPOCounter counter;
	
	public GameObject minimapOb;
	
	protected SparkleSkill[] skills;
	void Start () 
	{
		if(minimapOb)
		{
			GameObject mAgent = Instantiate(minimapOb, transform.position, transform.rotation) as GameObject;
			mAgent.transform.parent = transform;
		}
		// These components are read before the init methods, which use the collider and the tail.
		myCollider = gameObject.GetComponent<SphereCollider>();
		
		tail = gameObject.GetComponent<SparkleTail>();
		controller = gameObject.GetComponent<SparkleController>();
		if(playerInstance == true)
		{
			initializePlayer();
		}
		else
		{
			gameObject.layer = 18;
			initializeAI();
		}
		animator = gameObject.GetComponentInChildren<Animator>();
		// Seeded after initialisation because player.stats only holds absorptionDelay once the
		// init method has run.
		absorbCounter = Random.Range(0f, player.stats.absorptionDelay);
	}
	
	void initializePlayer()
	{	
		if(SparkleGameManager.instance.isGameLoaded == false)
		{
			player.info = new Info();
			player.info.Name.value[0] = "Unnamed Player";
			player.info.Description.value[0] = "No description";
			// A new game starts from a copy of the initial stats at full HP, with drag and a
			// uniform scale taken from friction and absorptionRange.
			player.stats = SparkleGame.sMath.copyStats(SparkleData.instance.data.initialStats);
			player.currentHp = player.stats.maxHp;
			rigidbody.drag = player.stats.friction;
			Vector3 s = transform.localScale;
			s.x = player.stats.absorptionRange;
			s.y = player.stats.absorptionRange;
			s.z = player.stats.absorptionRange;
			transform.localScale = s;
		}
		else
		{
			player = SparkleGameManager.instance.currentGameBlock.player;
			// With a loaded game, level and stats come from the saved block, so one tail segment
			// is rebuilt per saved level; the gallery's player shows only its record's segments.
			SparkleGame.sMath.calculateCurrentPlayerStats();
			for(int i=0;i<player.level && Application.loadedLevelName != "00_gallery";i++)
			{
				tail.addSegment(Resources.Load("ChainPawns/noChainPawn") as GameObject);
			}
			sMath.calculatePlayerMutation();
			tail.adjustSegments(segmentsID);
		}
		
		// Set in both branches so the trigger radius matches absorptionRange.
		myCollider.radius = player.stats.absorptionRange;
		
		// HP regeneration and the skill setup run only for the main player.
		StartCoroutine(regen ());
		
		checkSkills();
	}
	void initializeAI()
	{
		SparkleGame.sMath.calculatePlayerStats(this, specieIndex);		
		// AI level comes from startLevel, with one tail segment per level; e.g. startLevel 5 gives
		// 5 segments.
		player.level = startLevel;
		player.currentHp = player.stats.maxHp;
		
		for(int i=0;i<startLevel;i++)
		{
			tail.addSegment(Resources.Load("ChainPawns/noChainPawn") as GameObject);
		}
		tail.adjustSegments(segmentsID);
		
		// The aggressive flag must be read before the next check, which turns every controller
		// type except Path, AI_Aggressive included, into Demo.
		if(controller.controllType == SparkleGame.sparkleControllerType.AI_Aggressive)
			isAggressive = true;
		if(controller.controllType != sparkleControllerType.Path)
			controller.controllType = sparkleControllerType.Demo;

		// Announces this AI to every object under the shared parent that handles reportToPlayer.
		transform.parent.BroadcastMessage("reportToPlayer", this, SendMessageOptions.DontRequireReceiver );
		myCollider.radius = player.stats.absorptionRange;
		
		if(inviolableAI == true)
		{
			rigidbody.isKinematic = true;
		}
	}
	void Update () 
	{
		if(player.alive == false)
			return;
			
		// Because && binds tighter than ||, releasing Escape toggles pause on its own, without the
		// playerInstance and dialogue checks.
		if(InputManager.instance.GetInputValue("Pause") == 1 && playerInstance == true && SparkleGameManager.instance.isDialogueInProgress == false || Input.GetKeyUp(KeyCode.Escape))
		{
			SparkleGameManager.instance.togglePause();
		}
		
		if(SparkleGameManager.instance.isPlayerPaused == true)
			return;
		
		// While the cooldown runs, elements are toggled one way, and once it reaches zero they are
		// toggled back; each branch broadcasts only on the transition.
		if(absorbCounter > 0)
		{
			absorbCounter -= Time.deltaTime;
			if(elementsToggled == false)
			{
				elementsToggled = true;
				transform.parent.BroadcastMessage("toggleElements", SendMessageOptions.DontRequireReceiver );
			}
		}
		else
		{
			if(absorbCounter <= 0 && elementsToggled == true)
			{
				elementsToggled = false;
				transform.parent.BroadcastMessage("toggleElements", SendMessageOptions.DontRequireReceiver );
			}
		}
		// The Animator is looked up again each frame until one is found among the children.
		if(!animator)
		{
			animator = gameObject.GetComponentInChildren<Animator>();
		}
		if(animator)
		{
			animator.SetFloat("absorbCounter", absorbCounter);
		}
	}
	/// <summary>
	/// Adds 1 HP per second up to maxHp; e.g. at 98 of 100 it reaches 100 after two ticks and stays
	/// there.
	/// </summary>
	IEnumerator regen()
	{
		while (true)
		{
			player.currentHp++;
			if(player.currentHp > player.stats.maxHp)
				player.currentHp = player.stats.maxHp;
			yield return new WaitForSeconds(1f);
		}
	}
	/// <summary>
	/// Eating happens only for non-aggressive characters, and eggs count only when isInterestInEggs
	/// is set.
	/// </summary>
	void OnTriggerStay(Collider collision) 
	{	
		if(SparkleGameManager.instance.isPlayerPaused == true)
			return;
		if(player.alive == false)
			return;
			
		if(inviolableAI == true)
			return;
		if(isImmune == true && objectHP.Contains(collision.transform))
			return;
		if((collision.gameObject.tag == "redElement" && isAggressive == false) ||
			(collision.gameObject.tag == "greenElement" && isAggressive == false) ||
			(collision.gameObject.tag == "blueElement" && isAggressive == false) ||
			(collision.gameObject.tag == "Collectable" && isAggressive == false) ||
			(collision.gameObject.tag == "Egg" && isAggressive == false && isInterestInEggs == true) )
		{
			// isSwallowing bypasses the cooldown, so a swallowing character can eat on every
			// trigger step.
			if(absorbCounter > 0 && isSwallowing == false)
			{
				return;
			}
			if(collision.gameObject.tag == "redElement")
			{
				soundPlayer.instance.playSound(SparkleData.instance.data.collectRedSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
				Instantiate(SparkleData.instance.data.FX_CollectRed, collision.transform.position, Quaternion.identity);
			}
			if(collision.gameObject.tag == "greenElement")
			{
				soundPlayer.instance.playSound(SparkleData.instance.data.collectGreenSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
				Instantiate(SparkleData.instance.data.FX_CollectGreen, collision.transform.position, Quaternion.identity);
			}    
			if(collision.gameObject.tag == "blueElement")
			{
				soundPlayer.instance.playSound(SparkleData.instance.data.collectBlueSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
				Instantiate(SparkleData.instance.data.FX_CollectBlue, collision.transform.position, Quaternion.identity);
			}   
			// Collectables and eggs reuse the blue sound and effect.
			if(collision.gameObject.tag == "Collectable")
			{
				soundPlayer.instance.playSound(SparkleData.instance.data.collectBlueSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
				Instantiate(SparkleData.instance.data.FX_CollectBlue, collision.transform.position, Quaternion.identity);
			}    
			if(collision.gameObject.tag == "Egg")
			{
				soundPlayer.instance.playSound(SparkleData.instance.data.collectBlueSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
				Instantiate(SparkleData.instance.data.FX_CollectBlue, collision.transform.position, Quaternion.identity);
			}
			// Every eaten object must carry a SparkleCollectable, whose elementIndex selects the
			// Element that supplies the experience values.
			SparkleCollectable collectable = collision.gameObject.GetComponent<SparkleCollectable>();
			Element e = SparkleData.instance.data.collectableElements[collectable.elementIndex];
			
			if(collectable.isRose == true)
			{
				SparkleCommunityManager.instance.unlockAchivement(5);
			}
			
			
			// Eggs set the cooldown but add no experience and score no competition point.
			if(collision.gameObject.tag != "Egg")
			{
				player.blueExperience += e.blueExperience;
				player.redExperience += e.redExperience;
				player.greenExperience += e.greenExperience;
				
				player.lifeTimeBlueAbsorption += e.blueExperience;
				player.lifeTimeRedAbsorption += e.redExperience;
				player.lifeTimeGreenAbsorption += e.greenExperience;
				
				// The lifetime total is recomputed from the three colour totals; checkExperience
				// compares this total with the curve.
				player.lifeTimeAbsorption = player.lifeTimeBlueAbsorption + player.lifeTimeRedAbsorption + player.lifeTimeGreenAbsorption;
				
				checkExperience();
				// Only the main player eating an element marked eatenWithoutLimits gets the short
				// 0.06 s cooldown; an AI always waits the full absorptionDelay.
				if(e.eatenWithoutLimits == false || playerInstance == false )
				{
					absorbCounter = player.stats.absorptionDelay;
				}
				else
				{
					absorbCounter = 0.06f;
				}
				
				// update competition stats
				if(competitionManager.instance && collision.GetComponent(typeof(competitionCollectable)) != null)
				{
					// A point goes to the main player or to the competitors, depending on who ate
					// a competitionCollectable.
					if(playerInstance == true)
					{
						competitionManager.instance.playerPoint();
					}
					else
					{
						competitionManager.instance.competitorsPoint();
					}
				}
			}
			else
			{
				if(e.eatenWithoutLimits == false || playerInstance == false )
				{
					absorbCounter = player.stats.absorptionDelay;
				}
				else
				{
					absorbCounter = 0.06f;
				}
			}
			Destroy(collision.gameObject);
			
			// Eating gives a push of 100 along the character's forward direction.
			rigidbody.AddForce(transform.forward * 100);
		}		
	}
	
	void OnCollisionStay(Collision collision)
	{
		if(inviolableAI == true)
			return;
		if(player.alive == false)
			return;
		
		// An aggressive AI hurts the main player only once its cooldown has run out. The knockback
		// scales with attack: attack 5 gives a forward force of 1000 * 0.5 = 500.
		if(playerInstance == false && collision.gameObject.tag == "Player" && isAggressive == true && absorbCounter <= 0 ) 
		{
			// The immune skill is read from the static current player rather than from the
			// collided object.
			if(SparkleController.currentPlayer.GetComponent<SparklePlayer>().isUnderImmuneSkill == true)
				return;
			absorbCounter = player.stats.absorptionDelay;
			
			collision.gameObject.BroadcastMessage("takeDamage", player.stats.attack, SendMessageOptions.DontRequireReceiver );
			collision.gameObject.rigidbody.AddForce(transform.forward * 1000 * (player.stats.attack * 0.1f));
		}
		else if(playerInstance == true && absorbCounter <= 0)
		{
			// The main player hurts any object tagged as an AI, aggressive or passive, and
			// restarts its own cooldown.
			if(collision.gameObject.tag == "AI_Aggressive" || collision.gameObject.tag == "AI_Passive")
			{
				absorbCounter = player.stats.absorptionDelay;
				
				collision.gameObject.BroadcastMessage("takeDamage", player.stats.attack, SendMessageOptions.DontRequireReceiver );
				collision.gameObject.rigidbody.AddForce(transform.forward * 1000 * (player.stats.attack * 0.1f));
			}
		}
	}
	
	
	public void addHPO(Transform t)
	{
		objectHP.Add(t);
	}
	/// <summary>
	/// Each removal also lowers the attached counter, if there is one; the last removal kills the
	/// character.
	/// </summary>
	public void removeHPO(Transform t)
	{
		objectHP.Remove(t);
		
		if(counter)
			counter.sub();
			
			
		if(objectHP.Count == 0)
		{
			kill();
		}
	}
	public void takeDamage(float dmg)
	{
		// Immune-skill, inviolable and dead characters ignore damage entirely. isImmune only
		// zeroes the amount, so the sounds and the damage achievement still fire.
		if(isUnderImmuneSkill == true)
			return;
		
		if(inviolableAI == true)
			return;
			
		if(player.alive == false)
			return;
		
		if(isImmune == true)
			dmg = 0f;
			
		// if opponent is too weak - don't dare to attack player
		if(playerInstance == false && SparkleGameManager.instance.currentGameBlock.player.level < player.level)
		{
			// An AI whose level is above the main player's takes no damage, and the screen blinks
			// red instead.
			dmg = 0f;
			StartCoroutine(screenFader.instance.blinkScreen(new Color(1f, 0f, 0f, 0.3f), 0.1f, 0.5f));
		}
		
		// Damage is rounded to whole HP; e.g. 3.4 becomes 3.
		player.currentHp -= Mathf.RoundToInt(dmg) ;
		
		if(playerInstance == true)
		{
			soundPlayer.instance.playSound(SparkleData.instance.data.damageSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
			SparkleCommunityManager.instance.unlockAchivement(9);
		}
		else
		{
			soundPlayer.instance.playSound(SparkleData.instance.data.attackSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
		}
		// HP at or below zero calls kill; for the main player, kill only prints a message.
		if(player.currentHp <= 0)
		{
			kill();
		}
	}
	void OnApplicationQuit()
	{
		isShuttingDown = true;
	}
	public void remoteKill()
	{
		kill();
	}
	void kill()
	{	
		// Skipped during application quit and while a game is loading.
		if(isShuttingDown == true)
			return;
			
		if(SparkleGameManager.instance.isLoading == true)
			return;
		
		if(playerInstance == true)
		{
			print("PlayerDied!");
		}
		else
		{
			// The player.alive check lets the AI branch run once, so effects and rewards are not
			// repeated by later kill calls.
			if(playerInstance == false && player.alive == true)
			{
				Instantiate(SparkleData.instance.data.FX_killingAI, transform.position, Quaternion.identity);
				if(additionalDeathSpawn)
				{
					Instantiate(additionalDeathSpawn, transform.position, Quaternion.identity);
				}
				print("Killing opponent: " + gameObject.name);
				StartCoroutine(dyingCoroutine());
				player.alive = false;
				
				if(neededToFinishGame == false)
				{
					SparkleCommunityManager.instance.unlockAchivement(3);
				}
				
				if(segmentsID == 10)
				{
					SparkleCommunityManager.instance.unlockAchivement(7);
				}
				
				// The reward lifts the main player's lifetime absorption one point past the next
				// level's threshold, or gives 1 if it is already past. E.g. threshold 100 and
				// current 80 give 21, making 101.
				if(levelReward == true)
				{
					int xpRequire = (int)SparkleData.instance.data.experienceCurve.Evaluate(SparkleGameManager.instance.currentGameBlock.player.level+1);
					int xpCurrent = SparkleGameManager.instance.currentGameBlock.player.lifeTimeAbsorption;// blue + red + green absorption;
					
					// add extra experience for winning battle
					int xp = xpRequire > xpCurrent ? xpRequire - xpCurrent + 1 : 1 ;
					
					SparkleGameManager.instance.currentGameBlock.player.blueExperience += xp;
					SparkleGameManager.instance.currentGameBlock.player.lifeTimeAbsorption += xp;
					
					// RequireReceiver makes Unity log an error if the current player has no
					// checkExperience receiver.
					SparkleController.currentPlayer.SendMessage("checkExperience",SendMessageOptions.RequireReceiver);
				}
			}
		}
	}
	
	IEnumerator dyingCoroutine()
	{
		// Renderers are taken from the whole parent hierarchy, and that whole hierarchy is
		// destroyed at the end.
		Renderer[] renderers = gameObject.transform.parent.GetComponentsInChildren<Renderer>();
		Color c = new Color(1f, 1f, 1f, 1f);
		
		foreach(Renderer r in renderers)
		{
			foreach(Material m in r.materials)
			{
				m.shader = Shader.Find("Particles/Additive");
				m.SetColor("_TintColor", c);
			}
		}
		while (true) 
		{
			foreach(Renderer r in renderers)
			{
				foreach(Material m in r.materials)
				{
					m.SetColor("_TintColor", c);
				}
			}
			// Alpha drops by 0.55 per second, so the fade from 1 takes about 1.8 seconds before
			// the parent object is destroyed.
			c.a -= Time.deltaTime * 0.55f;
			if (c.a < 0) 
				break;
			
			yield return null;
		}
		Destroy(gameObject.transform.parent.gameObject);
		yield return null;
	}
	
	public void checkExperience()
	{
		// Level 50 is the cap; beyond it no level-up is checked (the end of the game sets 51).
		if(player.level >= 50)
			return;
			
		// The threshold is the experience curve at the next level, and at most one level is gained
		// per call. E.g. level 4 with curve(5) = 200 and lifetime 250 becomes level 5, even if
		// higher thresholds are also met.
		int xpRequire = (int)SparkleData.instance.data.experienceCurve.Evaluate(player.level+1);
		int xpCurrent = player.lifeTimeAbsorption;
		
		if(xpCurrent >= xpRequire)
		{
			soundPlayer.instance.playSound(SparkleData.instance.data.levelUpSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
			Instantiate(SparkleData.instance.data.FX_levelUp, transform.position, Quaternion.identity);
			
			
			StartCoroutine(screenFader.instance.blinkScreen(new Color(1f, 1f, 1f, 0.3f), 0.1f, 0.7f));
			 
			player.level ++;
			
			// Each level adds one tail segment, the same one-segment-per-level rule used at
			// initialisation.
			tail.addSegment(Resources.Load("ChainPawns/noChainPawn") as GameObject);
			
			tail.adjustSegments(segmentsID);
			
			if(player.level == 1)
			{
				SparkleCommunityManager.instance.unlockAchivement(0);
			}
			if(player.level == 5)
			{
				SparkleCommunityManager.instance.unlockAchivement(1);
			}
			if(player.level == 50)
			{
				SparkleCommunityManager.instance.unlockAchivement(10);
			}
			
			SZero_rcsMaster.instance.updateRandomChains();
			SZero_Game.instance.checkGameState();
		}
		// The HUD level button is refreshed on every call, level-up or not.
		SparkleGameManager.instance.checkLvlHUDButton();
	}

	public void checkSkills()
	{
		// All three skill components are switched off first, then only the one matching the player
		// type is enabled. The object must carry all three.
		GetComponent<elementSwallow>().enabled = false;
		GetComponent<speedBurst>().enabled = false;
		GetComponent<immuneToAll>().enabled = false;
		
		if(player._type == sparkleType.Blue)
		{
			GetComponent<elementSwallow>().enabled = true;
		}
		else if(player._type == sparkleType.Red)
		{
			GetComponent<speedBurst>().enabled = true;
		}
		else if(player._type == sparkleType.Green)
		{
			GetComponent<immuneToAll>().enabled = true;
		}
	}
}
