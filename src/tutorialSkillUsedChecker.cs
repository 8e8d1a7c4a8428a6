/*
 * Waits 1.5 seconds, starts conversation "T6", then removes this component.
 */
using UnityEngine;
using System.Collections;
using SparkleGame;

public class tutorialSkillUsedChecker : MonoBehaviour {



	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(1.5f);
		Utilities.startConversation("T6");
		Destroy(this);
	}
}
