/*
 * Keeps a SphereCollider trigger on the player's position every frame and reacts to colliders that
 * stay inside it. When the player is aggressive, it aims the controller's look target at the
 * current player. When the player has nothing targeted, it claims nearby elements or eggs as the
 * passive collectable target.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class SparkleAISonar : MonoBehaviour {
	
	public SparklePlayer player;
	public SparkleController controller;
	public bool idleWhileCounting;

	void Start () 
	{
		gameObject.layer = 19;	
	}
	
	void Update () 
	{
		// Copying the position each frame keeps the trigger volume centred on its player even
		// though it is a separate object.
		transform.position = player.transform.position;
	}
	

	void OnTriggerStay (Collider other)
	{
		// While counting, it drops any held target and returns before the look and claim checks
		// below.
		if(idleWhileCounting && player.absorbCounter > 0)
		{
			player.passiveCollectableTarget = null;
			return;
		}
		
		// An immune player ignores colliders that are listed in objectHP.
		if(player.isImmune && player.objectHP.Contains(other.transform))return;

		if(other.tag == "Player" && player.isAggressive && player.absorbCounter <= 0)
		{
			controller.lookTarget.position = SparkleController.currentPlayer.transform.position;
		}

		else if(other.tag == "Player" && player.isAggressive && player.absorbCounter > 0)
		{
			// This aims at a point 10 units behind the player's facing: a player at the origin
			// facing +z gives (0,0,-10).
			controller.lookTarget.position = SparkleController.currentPlayer.transform.position - SparkleController.currentPlayer.transform.forward * 10;
		}

		// A new target is claimed only while none is held, so the first match keeps it until
		// passiveCollectableTarget is cleared elsewhere.
		if((other.tag == "redElement" && player.isInterestInElements && player.passiveCollectableTarget == null) || (other.tag == "blueElement" && player.isInterestInElements && player.passiveCollectableTarget == null) || (other.tag == "greenElement" && player.isInterestInElements && player.passiveCollectableTarget == null) || (other.tag == "Egg" && player.isInterestInEggs && player.passiveCollectableTarget == null))
		{
			player.passiveCollectableTarget = other.transform;
			controller.lookTarget.position = other.transform.position;
		}
	}
}
