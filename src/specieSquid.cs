/*
 * Spins about local z at 10 degrees per second; any call spawns the optional death object and
 * destroys the squid.
 */
using UnityEngine;

public class specieSquid : MonoBehaviour {


	public GameObject deathOB;
	// Update is called once per frame
	void Update () {
		
		transform.Rotate(0,0,10*Time.deltaTime);
	}

	public void call(string s){
		Debug.Log("Squid killed");

		if(deathOB){
			Instantiate(deathOB,transform.position,Quaternion.identity);
		}

		Destroy(gameObject);
	}
}
