/*
 * Declares an empty SteamUtilities class and an empty SteamManager component that Unity allows
 * only once per GameObject.
 */
using UnityEngine;


#region Callback structures

#endregion

#region General structures

#endregion

public class SteamUtilities {
}

[DisallowMultipleComponent]
class SteamManager : MonoBehaviour {}
