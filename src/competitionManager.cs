using UnityEngine;

/// <summary>
/// A running competition between the player and the creatures over the elements marked with
/// competitionCollectable. instance is set only while one exists.
/// </summary>
public class competitionManager : MonoBehaviour {
	public static competitionManager instance;
	
	public int playerPoints;
	public int competitorsPoints;
	
	void Awake () {
		instance = this;
	}
	
	void OnDestroy () {
		instance = null;
	}
	
	public void playerPoint(){
		playerPoints++;
	}
	
	public void competitorsPoint(){
		competitorsPoints++;
	}
}
