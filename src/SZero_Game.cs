using UnityEngine;
using System.Collections.Generic;
using SparkleGame;

public class SZero_Game : MonoBehaviour {

	//This script handles the swim area gates and other small things that happen depending on the level we are.

	public static SZero_Game instance; //Static instance

	public int gameState = 0; // 0 is the initial state of all the things in the level.

	public GameObject endGameEntity;

	public List<Transform> layersRoots = new List<Transform>();
	

	// Use this for initialization
	void Start () {
		instance = this;
		checkGameState();
	}

	/// <summary>
	/// The checks go in ascending order, so the highest threshold the player meets wins, e.g. level
	/// 23 gives state 4.
	/// </summary>
	public void checkGameState(){

		Player player = SparkleGameManager.instance.currentGameBlock.player;

		// Unlock reef gate
		if(player.level >= 5){
			gameState = 1;
		}

		// Unlock volcano
		if(player.level >= 10){
			gameState = 2;
		}

		// Unlock caves
		if(player.level >= 15){
			gameState = 3;
		}

		// Unlock abyss
		if(player.level >= 20){
			gameState = 4;
		}

		// Unlock forest
		if(player.level >= 25){
			gameState = 5;	
		}

		// Unlock kelp tunnel
		if(player.level >= 30){
			gameState = 6;
		}

		// Unlock over the mountain sky
		if(player.level >= 35){
			gameState = 7;
		}

		// Unlock over the mountain paradise
		if(player.level >= 40){
			gameState = 8;
		}

		// Unlock Sphere
		if(player.level >= 45){
			gameState = 9;
		}

		updateLayers();

		// Spawn moving entity
		if(player.level == 50){
			SparkleGameManager.instance.currentGameBlock.player.level = 51;
			endGameEntity.SetActive(true);
		}
	}

	public void updateLayers(){
		SZero_optimisation.instance.setupLayers(SparkleController.currentPlayer.currentLayer);
	}
}
