/*
 * Pressing S stores a serialized level snapshot in data, passing theObject's UniqueIdentifier Id;
 * pressing L loads that snapshot back.
 */
using UnityEngine;

public class SaveAndLoad : MonoBehaviour 
{

	public int[] array;
	public object arrayObject;

	public byte[] data;

	public GameObject theObject;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.S))
		{
			data = LevelSerializer.SerializeLevel(false, theObject.GetComponent<UniqueIdentifier>().Id);
		}
		if (Input.GetKeyDown(KeyCode.L))
		{
			LevelSerializer.LoadNow(data, false, false);
		}
	}
		
}
