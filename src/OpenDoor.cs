/*
 * Pressing B applies a forward impulse of 10 at a point 0.3 units off-centre along world x, so the
 * body turns as well as moves.
 */
using UnityEngine;

public class OpenDoor : MonoBehaviour 
{

	void Update() 
	{
		if (Input.GetKeyDown(KeyCode.B))
			rigidbody.AddForceAtPosition(Vector3.forward * 10, 
					transform.position + new Vector3(0.3f,0,0), ForceMode.Impulse);
	}
}
