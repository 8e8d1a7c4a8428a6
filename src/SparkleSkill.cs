using UnityEngine;

/// <summary>
/// Tracks double clicks within clickDelay seconds and the skill cooldown, and shows the indicator
/// once the cooldown ends.
/// </summary>
public class SparkleSkill : MonoBehaviour {
	public SparklePlayer owner;
	public skillType _type = skillType.DoubleClick;
	public float cooldown = 3f;
	public AudioClip startSFX;
	
	private GameObject indicatorObject;
	
	private float clickDelay = 0.5f;
	private bool doubleClik;
	
	private int clicks = 0;
	private float clickCounter;	//counts the time between clicks
	private ParticleSystem indicatorParticles;
	
	private float timer;
	
	void Update(){
		if (!indicatorObject){
			indicatorObject = GameObject.Find("skillIndicator");
			// Waits until an object named skillIndicator exists; the particles are reparented so
			// they follow this skill.
			if (!indicatorObject){ return; }
			indicatorParticles = indicatorObject.GetComponentInChildren<ParticleSystem>();
			if (indicatorParticles){
				indicatorParticles.transform.parent = transform;		
			}

		}
		if (SparkleGameManager.instance.isPlayerPaused || SparkleGameManager.instance.isWorldPaused){ return; }
		
		if (clickCounter < clickDelay){ 
			clickCounter += Time.deltaTime;
			// The click window restarts on every click; two clicks inside 0.5 s make a double
			// click, which lasts one frame.
			if (Input.GetMouseButtonDown(0) && clicks < 2){
				clickCounter = 0;
				clicks += 1;
			}
		} 
		else if ((clickCounter >= clickDelay)){
				clickCounter = 0;
				clicks = 0;
		}
		
		doubleClik = false;
		if (clicks >= 2){
			clickCounter = 0;
			clicks = 0;
			doubleClik = true;
		}
		
		if (doubleClik && timer >= cooldown && _type == skillType.DoubleClick){
			executeSkill();
			timer = 0;
		}
		
		// A double click once the cooldown has run out runs the skill and restarts the timer, so
		// the indicator hidden by executeSkill comes back once the cooldown has run again.
		if (timer <= cooldown){
			timer += Time.deltaTime;
		}
		if (timer >= cooldown){
			if (!indicatorObject.activeSelf){
				indicatorObject.SetActive(true);
				if (indicatorParticles){ indicatorParticles.Emit(50); }
				soundPlayer.instance.playSound(SparkleData.instance.data.skillCooldownEndSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
			}
		}
	}
	
	public virtual void executeSkill(){
		if (SparkleGameManager.instance.isPlayerPaused || SparkleGameManager.instance.isGamePaused || SparkleGameManager.instance.isWorldPaused) { return; }
		if (startSFX){
			soundPlayer.instance.playSound(startSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
		}
		
		indicatorObject.SetActive(false);
		if (indicatorParticles){ indicatorParticles.Emit(50); }
		
		// While the skills tutorial quest is active, one checker component is added at most.
		if (PixelCrushers.DialogueSystem.QuestLog.GetQuestState("Tutorial: Skills") == PixelCrushers.DialogueSystem.QuestState.Active){
			tutorialSkillUsedChecker tmpChecker = gameObject.GetComponent<tutorialSkillUsedChecker>();
			if (!tmpChecker){
				gameObject.AddComponent<tutorialSkillUsedChecker>();
			}
		}
	}
}
