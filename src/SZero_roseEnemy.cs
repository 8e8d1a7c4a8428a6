/*
 * Pushes the player along this object's up axis with force 1000 on trigger entry.
 */
using UnityEngine;

public class SZero_roseEnemy : MonoBehaviour {

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			SparkleController.currentPlayer.rigidbody.AddForce (transform.up * 1000f);
		}
	}
	
}
