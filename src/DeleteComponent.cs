/*
 * On a fresh start, not during deserialization, destroys this object's DeletedComponent.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/Delete Component")]
public class DeleteComponent : MonoBehaviour
{
	void Start()
	{
		if (!LevelSerializer.IsDeserializing)
		{
			Destroy(GetComponent<DeletedComponent>());
		}
	}
}
