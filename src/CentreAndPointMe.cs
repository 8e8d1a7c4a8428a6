using UnityEngine;

public class CentreAndPointMe : MonoBehaviour 
{
	public Transform ball1;
	public Transform ball2;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 v = ball1.position - ball2.position;
		// Midpoint of the two balls.
		transform.position = ball2.position + 0.5f * v;
		Vector3 up = Vector3.up;
		// Forward is v turned 90 degrees about world up, so it faces across the line between the
		// balls.
		transform.rotation = Quaternion.LookRotation(Quaternion.AngleAxis(90, up) * v, up);
	}
}
