/*
 * Holds two inspector references, a GameObject and a CreateTexture component, and has no
 * behaviour.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/KeepAReference")]
public class KeepAReference : MonoBehaviour 
{
	public GameObject reference;
	public CreateTexture createTextureTest;
}
