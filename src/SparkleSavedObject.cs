using UnityEngine;

/// <summary>
/// An object whose ID has been recorded in the current game block is removed as soon as it is
/// enabled again.
/// </summary>
public class SparkleSavedObject : MonoBehaviour {
	public int ID;
	
	void OnEnable(){
		if (SparkleGameManager.instance.currentGameBlock.savedObjectsData.Contains(ID)){
			Destroy(gameObject);
		}
	}
	/// <summary>
	/// Any destruction outside a level load records the ID, including the Destroy in OnEnable, so the
	/// ID stays recorded; the old scene torn down by a level load records nothing.
	/// </summary>
	void OnDestroy(){
		if (!SparkleGameManager.instance.isLoading){
			SparkleGameManager.instance.currentGameBlock.savedObjectsData.Add(ID);
		}
	}
}
