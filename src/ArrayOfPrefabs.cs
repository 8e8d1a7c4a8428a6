/*
 * Each GUI pass draws a vertically centred "Hello" label; on a fresh start, not a deserialized
 * load, Start turns its text red.
 */
using UnityEngine;

public class ArrayOfPrefabs : MonoBehaviour 
{
	public GUIStyle style;
	public Transform[] prefabs;
	public TextAsset aTextAsset;

	void Start()
	{
		if (LevelSerializer.IsDeserializing)
		{
			return;
		}
		style.normal.textColor = Color.red;
	}

	void OnGUI()
	{
		GUILayout.FlexibleSpace();
		GUILayout.Label("Hello", style);
		GUILayout.FlexibleSpace();
	}
}
