/*
 * Follows the player and claims any collider whose tag equals targetTag. It re-claims that
 * collider on every stay, even if a target is already held.
 */
using UnityEngine;

public class SparkleAISonar_customTarget : MonoBehaviour {
	
	public SparklePlayer player;
	public SparkleController controller;
	public string targetTag = string.Empty;

	void Start () 
	{
		gameObject.layer = 19;	
	}
	
	void Update () 
	{
		transform.position = player.transform.position;
	}
	

	void OnTriggerStay (Collider other)
	{
		if(other.tag == targetTag)
		{
			player.passiveCollectableTarget = other.transform;
			controller.lookTarget.position = other.transform.position;
		}
	}
}
