/*
 * Unpauses the game every time this object becomes enabled.
 */
using UnityEngine;

public class unpauseOnEnable : MonoBehaviour {

	void OnEnable() {
		SparkleGameManager.instance.unpauseGame();
	}
}
