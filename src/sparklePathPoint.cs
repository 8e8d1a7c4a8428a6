/*
 * A serializable position and rotation pair, defaulting to the origin and no rotation.
 */
using UnityEngine;

[System.Serializable]
public class sparklePathPoint
{
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;

}
