/*
 * Spins the attached rigidbody once, on its first physics step, at a random angular velocity of at
 * most 10.
 */
using UnityEngine;

public class AddSomeForce : MonoBehaviour 
{

	private bool done;
	public Transform aChild;
	// Use this for initialization

	void Awake()
	{
		// GetComponentsInChildren lists this object's own Transform first, so index 1 is the first
		// Transform below it.
		aChild = GetComponentsInChildren<Transform>()[1];
	}

	void FixedUpdate () 
	{
		if (done) return;
		done = true;
		rigidbody.angularVelocity = Random.insideUnitSphere * 10;
	}


}
