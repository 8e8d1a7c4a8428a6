using UnityEngine;

public class worldMenuNiceMovement : MonoBehaviour {
	// Update is called once per frame
	void Update () {
		// Same angle on all three axes, swaying ±5 degrees about every 18.5 seconds (2π/0.34).
		transform.rotation = Quaternion.Euler(Mathf.Sin(Time.realtimeSinceStartup*0.34f)*5f,Mathf.Sin(Time.realtimeSinceStartup*0.34f)*5f,Mathf.Sin(Time.realtimeSinceStartup*0.34f)*5f);
	}
}
