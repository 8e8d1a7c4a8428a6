/*
 * Empty marker component; DeleteComponent removes it on a fresh start.
 */
using UnityEngine;

[AddComponentMenu("Storage/Tests/Deleted Component")]
public class DeletedComponent : MonoBehaviour
{
	
}
