/*
 * Registers this object's transform with a player through reportToPlayer and removes it from that
 * player on disable, except during a level load.
 */
using UnityEngine;

public class SparkleHPObject : MonoBehaviour
{
	private SparklePlayer player;

    public void reportToPlayer(SparklePlayer _player)
	{
		player = _player;
		player.addHPO(transform);
	}

	void OnDisable()
	{
		if(Application.isLoadingLevel)
            return;

		player.removeHPO(transform);
	}

}
