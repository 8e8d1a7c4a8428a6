/*
 * Moves one creature on each physics step. It swims forward with a sine sway while its rotation
 * eases toward the helper targetRotation transform, which is aimed each step. When working, a
 * normal creature heads for the player but turns away once the player is inside its own trigger.
 * When not working, it heads back to its nest. A distractor heads straight for the player while
 * working.
 */
using UnityEngine;

public class SZero_movableSpecie : MonoBehaviour {
	
	public float speed = 0.05f;
	public Transform targetRotation;
	
	Transform target;
	
	SZero_movableSpecieT grabber;
	
	public bool working;
	public Transform nest;
	public bool isDistractor;
	
	public GameObject minimapOb;
	
	Vector3 rndOffset = Vector3.zero;
	
	float t;
	
	void Start () {
		Radical.ActivateChildren (transform);
		if (minimapOb) {
			GameObject o = Instantiate (minimapOb, transform.position, transform.rotation) as GameObject;
			o.transform.parent = transform;
		}
		
		// Offsets of up to 3 units on x and z keep creatures from converging on the exact same
		// point.
		rndOffset = new Vector3 (Random.Range (-3f, 3f), 0f, Random.Range (-3f, 3f));
		
		// A random phase keeps the sways of different creatures out of step.
		t = Random.Range (1f, 100f);
		
		grabber = GetComponentInChildren <SZero_movableSpecieT>();
		
		// Normal creatures get a fixed speed; distractors keep theirs, which SZero_movableSpecieT
		// then sets.
		if (!isDistractor) {
			speed = 0.15f;
		}
	}
	
	void FixedUpdate () {
		
		if (SparkleGameManager.instance.isGamePaused || SparkleGameManager.instance.isPlayerPaused || SparkleGameManager.instance.isWorldPaused) {
			return;
		}
		
		float turnSpeed = 1f;
		if (isDistractor) {
			turnSpeed = 10f;
		}
		
		transform.rotation = Quaternion.Lerp (transform.rotation, targetRotation.rotation, Time.fixedDeltaTime * turnSpeed);
		
		t += Time.fixedDeltaTime * 20f;
		// Local move per physics step: up to 0.02 sideways from the sway and speed units forward.
		transform.Translate ( Mathf.Sin (t) * 0.02f, 0f, speed);
		
		if (target != null && working) {
			targetRotation.LookAt (target.transform.position + rndOffset);
			// Adding 180 degrees of yaw points the heading away from the player who entered the
			// trigger.
			targetRotation.rotation = Quaternion.Euler (new Vector3 (targetRotation.rotation.eulerAngles.x, targetRotation.rotation.eulerAngles.y + 180f, targetRotation.rotation.eulerAngles.z));
		}
		else if (!target && working) {
			targetRotation.LookAt (SparkleController.currentPlayer.transform.position + rndOffset);
		}
		
		if (!working && nest != null) {
			targetRotation.LookAt (nest.position + rndOffset);
		}
		
		// Runs last, so for distractors it overrides the aims set above.
		if (isDistractor) {
			 
			if (working) {
				targetRotation.LookAt(SparkleController.currentPlayer.transform.position);
			}
			else if (nest != null) {
				targetRotation.LookAt(nest.position + rndOffset);
			}	
		}
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			target = other.transform;
		}
	}
	
	void OnTriggerExit (Collider other) {
		if (other.tag == "Player") {
			target = null;
		}
	}
}
