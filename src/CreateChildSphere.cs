/*
 * On a fresh start, with a 40% chance, spawns one copy of prefab 3 units away in a random
 * direction.
 */
using UnityEngine;

public class CreateChildSphere : MonoBehaviour 
{
	public Transform prefab;

	static CreateChildSphere()
	{
		DelegateSupport.RegisterFunctionType<CreateChildSphere, string>();
		DelegateSupport.RegisterFunctionType<CreateChildSphere, bool>();
		DelegateSupport.RegisterFunctionType<CreateChildSphere, Transform>();
	}

	void Start()
	{
		if (LevelSerializer.IsDeserializing)
		{
			return;
		}
		if (Random.value < 0.4)
		{
			Transform child = Instantiate(prefab, transform.position + 
				Random.onUnitSphere * 3, Quaternion.identity) as Transform;
		    // Parenting makes the new sphere follow this object and get saved as its child.
		    child.parent = transform;
		}		 
	}
}
