/*
 * Every 60 to 150 seconds, hands a randomly chosen OST clip to soundPlayer.changeMusic, for as
 * long as the object lives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SZero_randomMusic : MonoBehaviour {

	public List <AudioClip> OST = new List <AudioClip>();
	
	IEnumerator Start () {
		
		while (true) {
			yield return new WaitForSeconds (Random.Range (60f, 150f));
			
			int rnd = Random.Range (0, OST.Count);
			soundPlayer.instance.changeMusic (OST[rnd]);
		}
	}
}
