/*
 * Keeps the trigger on the player and aims the controller's look target at target plus a fixed
 * random offset whenever the player drifts more than 7 units away. With preferElements set, a held
 * collectable suppresses that aim, and the trigger claims nearby elements.
 */
using UnityEngine;

public class SparkleAISonar_follow : MonoBehaviour {
	
	public SparklePlayer player;
	public SparkleController controller;
	public Transform target;
	public bool preferElements;
	private Vector3 randomOffset = Vector3.zero;

	void Start () 
	{
		gameObject.layer = 19;	

		if(!target)
		{
			// When no target is assigned, it uses the object tagged "Player".
			target = GameObject.FindGameObjectWithTag("Player").transform;
		}

		// The offset is picked once per instance, between -5 and 5 on x and z, so several
		// followers spread around the target.
		randomOffset = new Vector3(Random.Range(-5f,5f),0,Random.Range(-5f,5f));
	}
	
	void Update () 
	{
		transform.position = player.transform.position;

		float distance = Vector3.Distance(transform.position, target.position);

		// Within 7 units, the look target is left unchanged.
		if(distance > 7)
		{
			if(!preferElements)
			{
				controller.lookTarget.position = target.position + randomOffset;
			}

			else if(preferElements && !player.passiveCollectableTarget)
			{
				controller.lookTarget.position = target.position + randomOffset;
			}
		}
	}

	void OnTriggerStay (Collider other)
	{
		// Nothing is claimed unless preferElements is set.
		if(!preferElements)return;

		if(player.isImmune && player.objectHP.Contains(other.transform))return;

		if((other.tag == "redElement" && player.isInterestInElements && player.passiveCollectableTarget == null) || (other.tag == "blueElement" && player.isInterestInElements && player.passiveCollectableTarget == null) || (other.tag == "greenElement" && player.isInterestInElements && player.passiveCollectableTarget == null))
		{
			player.passiveCollectableTarget = other.transform;
			controller.lookTarget.position = other.transform.position;
		}
	}
}
