/*
 * Runs the grabber part of a creature. A normal grabber latches onto a blueElement that enters its
 * trigger and pulls it closer each step. If that object then disappears, the creature dies and
 * rewards the player. A distractor dies when it touches a blueElement. Otherwise it switches
 * between a five-second stun, when it is slow, spinning and low-pitched, and a fast phase in which
 * hitting the player knocks the player back and restarts the stun.
 */
using UnityEngine;
using System.Collections;

public class SZero_movableSpecieT : MonoBehaviour {
	
	Transform target;
	bool dragging;
	public bool died;
	
	public bool isDistractor;
	float distractorColldown = 5f;
	
	public SZero_movableSpecie specieController;
	
	public Transform pawn;
	
	public AudioSource myAudio;
	
	void FixedUpdate () {
		if (target != null) {
			// A lerp factor of fixedDeltaTime*5 closes a fixed share of the remaining distance
			// each step.
			target.transform.position = Vector3.Lerp (target.transform.position, transform.position, Time.fixedDeltaTime * 5f);
		}
		
		// A destroyed target compares as null, so a held element that vanishes ends the dragging.
		// The collider is removed so no further triggers fire.
		if (!target && dragging && !died) {
			died = true;
			Destroy (transform.GetComponent <SphereCollider>());
			SparkleCommunityManager.instance.unlockAchivement (6);
			kill ();
		}
		
		if (isDistractor) {
			// The cooldown starts at 5, so every distractor begins stunned.
			if (distractorColldown > 0) {
				specieController.speed = 0.01f;
				distractorColldown -= Time.fixedDeltaTime;
				pawn.transform.Rotate(0f, 0f, 5f);
				myAudio.pitch = 0.7f;
			}
			else {
				specieController.speed = 0.25f;
				myAudio.pitch = 1f;
			}
		}
	}
	
	void OnTriggerEnter (Collider other) {
		// The "_dragged" suffix claims the element, so no other grabber can take it.
		if (other.tag == "blueElement" && !other.name.Contains ("_dragged")) {
			if (!isDistractor) {
				target = other.transform;
				other.transform.name += "_dragged";
				
				dragging = true;
				return;
			}
			
			if (!died) {
				died = true;
				kill ();
			}
		}
	}
	
	void OnCollisionEnter (Collision other) {
		if (isDistractor && distractorColldown <= 0 && !died && other.gameObject.tag == "Player") {
			soundPlayer.instance.playSound (SparkleData.instance.data.damageSFX, soundPlayer.instance.defaultSettings, Vector3.zero);
			// Pushes the player along this creature's forward axis with a force of 700.
			other.gameObject.rigidbody.AddForce (transform.forward * 700f);
			
			distractorColldown = 5f;
			
			SparkleCommunityManager.instance.unlockAchivement (8);
		}
	}
	
	void kill () {
		// While the game is loading, nothing happens here; died is already set by the callers, so
		// the kill is not retried.
		if (SparkleGameManager.instance.isLoading) {
			return;
		}
		
		Instantiate (SparkleData.instance.data.FX_killingAI, transform.position, Quaternion.identity);
		 
		SparklePlayer sp = SparkleController.currentPlayer.GetComponent <SparklePlayer>();
		// Adds 10 blue experience, then sets lifetime absorption to the sum of the three colour
		// totals.
		sp.player.blueExperience += 10;
		sp.player.lifeTimeBlueAbsorption += 10;		
		sp.player.lifeTimeAbsorption = (sp.player.lifeTimeBlueAbsorption + sp.player.lifeTimeRedAbsorption + sp.player.lifeTimeGreenAbsorption);  
		SparkleController.currentPlayer.GetComponent <SparklePlayer>().checkExperience ();	
		
		StartCoroutine (dyingCoroutine ());
	}
	
	IEnumerator dyingCoroutine () {
		yield return null;
		
		// Takes the parent's renderers so the whole creature fades, not just this part.
		Renderer[] renderers = gameObject.transform.parent.GetComponentsInChildren <Renderer>();	
		Color c =  new Color (1f, 1f, 1f, 1f);

		foreach (Renderer r in renderers) {
			foreach (Material m in r.materials) {
				// The additive particle shader reads _TintColor, so lowering its alpha fades the
				// mesh.
				m.shader = Shader.Find ("Particles/Additive");
				m.SetColor ("_TintColor", c);
			}
		}
		
		while (true) {
			foreach (Renderer r in renderers) {
				foreach (Material m in r.materials) {
					m.SetColor ("_TintColor", c);
				}
			}
			
			// Alpha falls by 0.55 per second, so the fade lasts about 1.8 seconds before the
			// parent is destroyed.
			c.a -= Time.deltaTime * 0.55f;
			if (c.a < 0f) {
				break;
			}

			yield return null;
		}
		
		Destroy (gameObject.transform.parent.gameObject);
	}
}
