using UnityEngine;
using System.Collections.Generic;

public class SZero_optimisation : MonoBehaviour {

	public static SZero_optimisation instance;
	
	public List <Transform> layers = new List <Transform>();
	
	void Start () {
		instance = this;
	}
	
	/// <summary>
	/// Hides every layer whose name lacks the current layer number, then shows layers
	/// playerLayer-1, playerLayer and playerLayer+1, but only those the game state has reached.
	/// Layers are assumed to be indexed 0 to 9.
	/// </summary>
	public void setupLayers (int playerLayer) {
		
		foreach (Transform t in layers) {
			if (!t.name.Contains (SparkleController.currentPlayer.currentLayer + string.Empty)) {
				t.gameObject.SetActive (false);
			}
		}
		
		for (int a = 0 ; a < 10 ; a++) {
			if (a == playerLayer || a == playerLayer - 1 || a == playerLayer + 1) {
				if (SZero_Game.instance.gameState >= a) {
					layers[a].gameObject.SetActive (true);
				}
			}
		}
	}
}
