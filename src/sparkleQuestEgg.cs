/*
 * Turns to a random orientation and pulses its scale; the "transformToCollectable" message removes
 * its mesh and enables the collectable component.
 */
using UnityEngine;

public class sparkleQuestEgg : MonoBehaviour {
	private SparkleCollectable _collectable;
	private float random;
	private MeshFilter mf;
	private MeshRenderer mr;

	// Use this for initialization
	void Start () {
		transform.rotation = Random.rotation;
		_collectable = transform.GetComponent<SparkleCollectable>();
		mf = transform.GetComponent<MeshFilter>();
		mr = transform.GetComponent<MeshRenderer>();
		// A per-instance phase of 0 to 10 radians keeps eggs from pulsing in step.
		random = Random.Range(0f,10f);
	}
	
	// Update is called once per frame
	void Update () {
		// Scale swings between 0.9 and 1.1 on every axis, driven by real time, so timeScale has no
		// effect.
		transform.localScale = new Vector3((Mathf.Sin(Time.realtimeSinceStartup*6f+random)*0.1f)+1f,(Mathf.Sin(Time.realtimeSinceStartup*6f+random)*0.1f)+1f,(Mathf.Sin(Time.realtimeSinceStartup*6f+random)*0.1f)+1f);
	}

	public void call(string s){
		if(s == "transformToCollectable"){
			Destroy(mf);
			Destroy(mr);
			_collectable.enabled = true;
		}
	}
}
