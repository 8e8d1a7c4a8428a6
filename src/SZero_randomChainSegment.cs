/*
 * Decorates one chain segment with prefabs from rndElements. It gets an index list through
 * randomizeChains, broadcast by SZero_rcsMaster. Above player level 5 it places up to
 * rndElementCount distinct elements from that list, each with random rotation, scale and offset
 * that grow with level. At level 5 or lower it places element 0 flat, at unit scale, at the
 * centre.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class randomChainElementDefinition {
	public GameObject o;
	public bool rndScale;
	public bool rndRotation = true;
	public bool rndPosition = true;
	public bool isWing;
}

public class SZero_randomChainSegment : MonoBehaviour {
	
	public List <randomChainElementDefinition> rndElements = new List <randomChainElementDefinition>();
	public int rndElementCount = 4;
	public List <int> desiredElements = new List <int>();
	
	/// <summary>
	/// Guards against re-entry while a randomization is running.
	/// </summary>
	bool working;
	
	public SparkleGame.Player p;
	
	public bool isPlayerInstance = true;
	
	public void randomizeChains (List <int> _list) {
		
		// Takes the player data from the current game block, or for other instances from the
		// SparklePlayer on the sibling "Head" object.
		if (isPlayerInstance) {
			p = SparkleGameManager.instance.currentGameBlock.player;
		}
		else {
			p = transform.parent.Find ("Head").GetComponent <SparklePlayer>().player;
		}
		
		if (working) {
			return;
		}
		
		working = true;
		
		desiredElements = _list;
		
		if (p.level > 5) {
			List <int> _picked = new List<int>();

			for (int i = 0; i < rndElementCount; i++) {
				int _index = Random.Range (0, rndElements.Count);
				
				// Redraws until the index is one of the desired elements.
				while (!desiredElements.Contains (_index)) {
					_index = Random.Range (0, rndElements.Count);
				}
				
				if (_picked.Contains (_index)) {
					// A repeated pick ends the decoration early; working is cleared below.
					break;
				}
				
				_picked.Add(_index);
				
				randomChainElementDefinition _d = rndElements[_index];
				
				GameObject _o = _d.o;
				GameObject _lo = Instantiate (_o, transform.position, transform.rotation) as GameObject;
				
				float randomScale = Random.Range(0.5f, 1.5f);
				
				// Size and spread grow with level up to a cap: level 7 gives 0.7, and level 10 or
				// more gives 1.
				float treshold = p.level * 0.1f;
				if (treshold > 1f) {
					treshold = 1f;
				}
				
				_lo.transform.parent = transform;
				
				if (_d.rndRotation) {
					_lo.transform.localRotation = Quaternion.Euler (new Vector3(90f, Random.Range (-180f, 180f), 0f));
				}
				else {
					_lo.transform.localRotation = Quaternion.Euler (new Vector3(90f, 0f, 0f));
				}
				
				if (_d.rndScale) {
					// Random scale is 0.5 to 1.5 times the threshold, e.g. 0.4 to 1.2 at level 8.
					_lo.transform.localScale = new Vector3(randomScale, randomScale, randomScale) * treshold;
				}
				else {
					_lo.transform.localScale = Vector3.one * treshold;
				}
				
				if (_d.rndPosition) {
					// The offset stays within plus or minus 0.7 times the threshold on x and z.
					_lo.transform.localPosition = new Vector3 (Random.Range (-0.7f, 0.7f) * treshold, 0, Random.Range (-0.7f, 0.7f) * treshold); 
				}
				else {
					_lo.transform.localPosition = Vector3.zero;
				}
				
			}
		}
		else {
			for (int i = 0; i < 1; i++) {
				randomChainElementDefinition _d = rndElements [0];

				GameObject _o = _d.o;
				GameObject _lo = Instantiate (_o, transform.position, transform.rotation) as GameObject;
				
				float randomScale = Random.Range(0.5f, 1.5f);
				
				float treshold = p.level * 0.15f;
				if (treshold > 1f) {
					treshold = 1f;
				}
				
				_lo.transform.parent = transform;
				_lo.transform.localRotation = Quaternion.Euler (new Vector3(90f, 0f, 0f));
				_lo.transform.localScale = Vector3.one;
				_lo.transform.localPosition = Vector3.zero;
			}
		}
		
		working = false;
	}
}
