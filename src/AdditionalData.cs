/*
 * ScriptableObject holding one float, set to a random value from 0 to 1 when it is created.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/AdditionalData")]
public class AdditionalData : ScriptableObject
{
	public float value = Random.value;
}
