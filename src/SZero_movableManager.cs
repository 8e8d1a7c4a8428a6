/*
 * Acts as the nest trigger for its child SZero_movableSpecie creatures. At Start it makes this
 * transform their nest, turns them all to working when the player enters on this manager's layer,
 * and turns them back when the player leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class SZero_movableManager : MonoBehaviour {
	
	Transform playerTransform;
	public int myLayer;
	List <SZero_movableSpecie> species = new List <SZero_movableSpecie>();
	
	void Start () {
		playerTransform = SparkleController.currentPlayer.transform;
		
		foreach (SZero_movableSpecie s in GetComponentsInChildren <SZero_movableSpecie>()) {
			s.nest = transform;
			species.Add(s);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		// The layer check is made only on entry; leaving always stops the creatures, whatever the
		// layer.
		if (other.tag == "Player" && SparkleController.currentPlayer.currentLayer == myLayer) {
			foreach (SZero_movableSpecie s in species) {
				s.working = true;
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.tag == "Player") {
			foreach (SZero_movableSpecie s in species) {
				s.working = false;
			}
		}
	}
}
