/*
 * Builds the chain configuration, a list of distinct indices into the rndElements of the
 * newBorn_segment prefab, and broadcasts it to child segments. A new game draws exactly one wing
 * and three core indices. In a loaded game the player reuses the saved list while other instances
 * draw a new one. A list drawn for the player is stored in the current game block, so a later load
 * rebuilds the same decorations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SZero_rcsMaster : MonoBehaviour {
	
	List <int> chainConfiguration = new List <int>();
	
	public bool isPlayerInstance = true;
	
	public static SZero_rcsMaster instance;
	
	public List <randomChainElementDefinition> rndElements = new List <randomChainElementDefinition>();

	IEnumerator Start () {
		
		if (isPlayerInstance) {
			instance = this;
		}
		
		// The half-second wait comes before the prefab is read and anything is drawn.
		yield return new WaitForSeconds (0.5f);
		
		GameObject _segmentPrefab = Resources.Load ("ChainPawns/newBorn/newBorn_segment", typeof (GameObject)) as GameObject;
		SZero_randomChainSegment _segment = _segmentPrefab.GetComponent<SZero_randomChainSegment>();
		
		if (_segment != null) {
			rndElements = _segment.rndElements;
		}
		
		if (!SparkleGameManager.instance.isGameLoaded) {
			int index = 0;
			int wingsCount = 0;
			int coreCount = 0;
			
			while (true) {
				// Scaling by 0.1 and rounding maps 0 to 230 onto indices 0 to 23, e.g. 147.3
				// becomes 14.73 and then 15.
				index = Mathf.RoundToInt (Random.Range (0f, 230f) * 0.1f);
				
				while (chainConfiguration.Contains (index)) {
					index = Mathf.RoundToInt (Random.Range (0f, 250f) * 0.1f);
				}
				
				// A pick that would go over one wing or three cores is discarded and drawing
				// resumes on the next frame.
				if (wingsCount >= 1 && rndElements[index].isWing || coreCount >= 3 && !rndElements[index].isWing) {
					yield return null;
				}
				else {
					
					if (rndElements[index].isWing) {
						wingsCount ++;
					}
					else {
						coreCount ++;
					}
					
					chainConfiguration.Add (index);
					
					// The loop ends only with exactly one wing and three cores, so the list holds
					// four indices.
					if (wingsCount >= 1 && coreCount >= 3) {
						break;
					}
				}
				
				yield return null;
			}
			
			if (isPlayerInstance) {
				SparkleGameManager.instance.currentGameBlock.chainConfiguration = chainConfiguration;
			}
		}
		else {
			if (isPlayerInstance) {
				chainConfiguration = SparkleGameManager.instance.currentGameBlock.chainConfiguration;
			}
			else if (!isPlayerInstance) {
				int index = 0;
				int wingsCount = 0;
				int coreCount = 0;
				
				while (true) {
					index = Mathf.RoundToInt (Random.Range (0f, 230f) * 0.1f);
					
					while (chainConfiguration.Contains (index)) {
						index = Mathf.RoundToInt (Random.Range (0f, 250f) * 0.1f);
					}
					
					if (wingsCount >= 1 && rndElements[index].isWing || coreCount >= 3 && !rndElements[index].isWing) {
						yield return null;
					}
					else {
						
						if (rndElements[index].isWing) {
							wingsCount ++;
						}
						else {
							coreCount ++;
						}
						
						chainConfiguration.Add (index);
						
						if (wingsCount >= 1 && coreCount >= 3) {
							break;
						}
					}
					
					yield return null;
				}
			}
		}
		
		// Waits one more second before the segments receive the list.
		yield return new WaitForSeconds (1f);
		
		// Every segment below this object receives the same index list, once.
		if (isPlayerInstance) {
			BroadcastMessage ("randomizeChains", chainConfiguration, SendMessageOptions.DontRequireReceiver);
		}
		else {
			updateRandomChains ();
		}
		
	}
	
	/// <summary>
	/// Sends the list to child segments again; it does nothing while the list is empty.
	/// </summary>
	public void updateRandomChains () {
		
		if (chainConfiguration.Count > 0) {
			BroadcastMessage ("randomizeChains", chainConfiguration, SendMessageOptions.DontRequireReceiver);
		}
	}
}
