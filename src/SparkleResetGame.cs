/*
 * Destroys the GAME object and reloads the 01_gameInit scene on Start.
 */
using UnityEngine;

public class SparkleResetGame : MonoBehaviour {
	void Start () {
		Destroy(GameObject.Find("GAME"));
		Application.LoadLevel("01_gameInit");
	}
}
