using UnityEngine;

public class ChangeColor : MonoBehaviour 
{

	[SerializeThis] private Color color;
	// Use this for initialization

	void Start () 
	{
		color.r = Random.value;
		color.g = Random.value;
		color.b = Random.value;
		color.a = 1;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Channels only rise, by up to 0.01 each per frame. Nothing here keeps them at or below 1.
		color.r += Random.value / 100;
		color.g += Random.value / 100;
		color.b += Random.value / 100;
		renderer.material.color = color;
	}
}
