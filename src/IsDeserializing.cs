/*
 * Component whose Awake, Start and Update hooks all have empty bodies.
 */
using UnityEngine;

public class IsDeserializing : MonoBehaviour 
{

	void Awake() 
	{

	}

	void Start()
	{

	}

	void Update()
	{

	}
}
