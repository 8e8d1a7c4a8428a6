/*
 * Points three radar arrows, one per colour, at the nearest registered element of that colour on
 * the current player's layer. Elements are filed by tag into 21 per-layer lists. initRadar clears
 * every list and restarts the run coroutine. That coroutine waits a second, sets isReady, then
 * each frame scans the player's layer, turns each arrow toward its nearest element, and hides an
 * arrow by scaling it to zero when it has none.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;

public class SparkleRadar : MonoBehaviour {
	public static SparkleRadar instance;
	
	public Transform redRadar;
	public Transform blueRadar;
	public Transform greenRadar;
	public bool isReady = false;
	
	/// <summary>
	/// The outer index is the layer; Start creates entries 0 to 20, so any layer passed in or read
	/// from the player must be in that range.
	/// </summary>
	private List<List<GameObject>> redElements = new List<List<GameObject>>();
	private List<List<GameObject>> blueElements = new List<List<GameObject>>();
	private List<List<GameObject>> greenElements = new List<List<GameObject>>();
	
	void Start(){
		instance = this;
		for (int i = 0; i <= 20; i++){
			redElements.Add(new List<GameObject>());
			greenElements.Add(new List<GameObject>());
			blueElements.Add(new List<GameObject>());
		}
	}
	
	public void initRadar(){
		if (Debugger.AllowDebug){ Debug.Log("Initializing radar."); }
		isReady = false;
		// run is started by name, so it can be stopped by name here; stopping it first keeps a
		// single loop running after repeated calls.
		StopCoroutine("run");
		foreach(List<GameObject> elements in redElements){
			elements.Clear();
		}
		foreach(List<GameObject> elements in greenElements){
			elements.Clear();
		}
		foreach(List<GameObject> elements in blueElements){
			elements.Clear();
		}
		StartCoroutine("run");
		
	}
	
	public void registerElement(GameObject o, int layer){
		// The Contains checks keep duplicates out; a red element that is already registered fails
		// this test, matches no other branch, and reaches the warning when Verbose is on.
		if (o.tag == "redElement" && !redElements[layer].Contains(o)){
			redElements[layer].Add(o);
		}
		else if (o.tag == "greenElement" && !greenElements[layer].Contains(o)){
			greenElements[layer].Add(o);
		}
		else if (o.tag == "blueElement" && !blueElements[layer].Contains(o)){
			blueElements[layer].Add(o);
		}
		else if (Debugger.Verbose){
			Debug.LogWarning("Registering wrong element for radar!");
		}
	}
	
	public void unregisterElement(GameObject o, int layer){
		if (o.tag == "redElement"){
			redElements[layer].Remove(o);
		}
		else if (o.tag == "greenElement"){
			greenElements[layer].Remove(o);
		}
		else if (o.tag == "blueElement"){
			blueElements[layer].Remove(o);
		}
		else if (Debugger.Verbose){
			Debug.LogWarning("Registering wrong element for radar!");
		}
	}
	
	IEnumerator run(){
		yield return new WaitForSeconds(1f);
		isReady = true;
		if (Debugger.AllowDebug){ Debug.Log("Radar ready."); }
		while(true){
			// Infinity marks "nothing found": it survives when the list is empty or holds only
			// destroyed objects, which compare equal to null.
			float distance = Mathf.Infinity;
			int nearestIndex = 0;
			int playerLayer = SparkleController.currentPlayer.currentLayer;
			foreach (GameObject o in redElements[playerLayer]){
				if (o != null){
					// Distance is measured from the radar's own transform, not from the player.
					float tmpDist = Vector3.Distance(transform.position, o.transform.position);
					if (tmpDist < distance){
						distance = tmpDist;
						// IndexOf finds the nearest element's slot; registration blocks
						// duplicates, so this is the element just measured.
						nearestIndex = redElements[playerLayer].IndexOf(o);
					}
				}
			}
			if (distance != Mathf.Infinity){
				// An arrow hidden by a zero scale is shown again at scale one only when a target
				// reappears.
				if (redRadar.localScale == Vector3.zero){
					redRadar.localScale = Vector3.one;
				}
				redRadar.LookAt(redElements[playerLayer][nearestIndex].transform);
			}
			else{
				redRadar.localScale = Vector3.zero;
			}
			distance = Mathf.Infinity;
			nearestIndex = 0;
			foreach (GameObject o in greenElements[playerLayer]){
				if (o != null){
					float tmpDist = Vector3.Distance(transform.position, o.transform.position);
					if (tmpDist < distance){
						distance = tmpDist;
						nearestIndex = greenElements[playerLayer].IndexOf(o);
					}
				}
			}
			if (distance != Mathf.Infinity){
				if (greenRadar.localScale == Vector3.zero){
					greenRadar.localScale = Vector3.one;
				}
				greenRadar.LookAt(greenElements[playerLayer][nearestIndex].transform);
			}
			else{
				greenRadar.localScale = Vector3.zero;
			}
			distance = Mathf.Infinity;
			nearestIndex = 0;
			foreach (GameObject o in blueElements[playerLayer]){
				if (o != null){
					float tmpDist = Vector3.Distance(transform.position, o.transform.position);
					if (tmpDist < distance){
						distance = tmpDist;
						nearestIndex = blueElements[playerLayer].IndexOf(o);
					}
				}
			}
			if (distance != Mathf.Infinity){
				if (blueRadar.localScale == Vector3.zero){
					blueRadar.localScale = Vector3.one;
				}
				blueRadar.LookAt(blueElements[playerLayer][nearestIndex].transform);
			}
			else{
				blueRadar.localScale = Vector3.zero;
			}
			// Yielding null repeats the scan once per frame until initRadar stops the coroutine.
			yield return null;
		}
	}
}
