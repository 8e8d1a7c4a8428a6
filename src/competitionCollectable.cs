using UnityEngine;

/// <summary>
/// Marks an element that scores a point in a running competition when it is absorbed.
/// </summary>
public class competitionCollectable : MonoBehaviour {
}
