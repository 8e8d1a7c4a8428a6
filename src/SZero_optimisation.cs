using UnityEngine;
using System.Collections.Generic;

public class SZero_optimisation : MonoBehaviour {

	public static SZero_optimisation instance;
	
	public List <Transform> layers = new List <Transform>();
	
	void Start () {
		instance = this;
	}
	
	/// <summary>
	/// Hides every layer whose name lacks the current layer number, then shows layers i-1, i and
	/// i+1, but only those the game state has reached. Layers are assumed to be indexed 0 to 9.
	/// </summary>
	public void setupLayers (int i) {
		
		foreach (Transform t in layers) {
			if (!t.name.Contains (SparkleController.currentPlayer.currentLayer + string.Empty)) {
				t.gameObject.SetActive (false);
			}
		}
		
		for (int a = 0 ; a < 10 ; a++) {
			if (a == i || a == i - 1 || a == i + 1) {
				if (SZero_Game.instance.gameState >= a) {
					layers[a].gameObject.SetActive (true);
				}
			}
		}
	}
}
