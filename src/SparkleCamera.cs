/*
 * Each physics step, the camera goes to the target's position plus camOffset and forwardOffset
 * along the target's forward direction. One sine value is then added equally to x, y and z, so it
 * sways along a diagonal. Only the object with isInstance set registers itself as instance.
 */
using UnityEngine;

public class SparkleCamera : MonoBehaviour {
	
	public static SparkleCamera instance;
	
	public Transform target;
	public Vector3 camOffset=new Vector3();
	public float camSpeed=5f; //not used?
	
	private Vector3 camDesiredPos= new Vector3();
	
	//additional
	public float forwardOffset = 3;
	public float sinSpeed = 0.1f;
	public float sinStrength = 0.5f;

	private float sinTimer = 0;
	public Transform playerTarget=null;
	public bool isInstance=false;
	
	private void Start () {
		if(isInstance){
			instance = this;
		}
	}
	
	private void FixedUpdate () {
		
		sinTimer+=sinSpeed;		
		camDesiredPos = target.position;
		camDesiredPos+=camOffset;
		
		//here we're adding forward offset and sin
		camDesiredPos+=(target.forward*forwardOffset);
		camDesiredPos.x += Mathf.Sin(sinTimer)*sinStrength;
		camDesiredPos.y += Mathf.Sin(sinTimer)*sinStrength;
		camDesiredPos.z += Mathf.Sin(sinTimer)*sinStrength;

		transform.position = camDesiredPos;
	}
}
