/*
 * On a fresh start, but not during level deserialization, creates an AdditionalData instance when
 * none is assigned.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/Additional Data Storage")]
public class AdditionalDataStorage : MonoBehaviour 
{
	public AdditionalData data;

	void Start()
	{
		if (LevelSerializer.IsDeserializing)
			return;

		if (data == null)
		{
			data = ScriptableObject.CreateInstance<AdditionalData>();
		}

	}
}
