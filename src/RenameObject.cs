/*
 * On a fresh start, renames the object to a random whole number from 0 to 99999.
 */
using UnityEngine;

public class RenameObject : MonoBehaviour 
{

	void Start()
	{
		if (!LevelSerializer.IsDeserializing) 
			name = Random.Range(0, 100000).ToString();
	}

}
