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
	/// Any destruction records the ID, including the Destroy in OnEnable and scene unloads, so the
	/// ID stays recorded.
	/// </summary>
	void OnDestroy(){
		SparkleGameManager.instance.currentGameBlock.savedObjectsData.Add(ID);
	}
}
