using UnityEngine;

/// <summary>
/// The AudioSource values soundPlayer copies onto a channel before it plays. The defaults are an
/// AudioSource's own, so a default sound is heard at full volume.
/// </summary>
[System.Serializable]
public class audioSettings
{
	public AudioClip _clip;
	public bool _bypass = false;
	public bool _loop = false;
	public int _priority = 128;
	public float _volume = 1f;
	public float _pitch = 1f;
	public float _doppler = 1f;
	public AudioRolloffMode _rolloff = AudioRolloffMode.Logarithmic;
	public float _minDistance = 1f;
	public float _panLevel = 1f;
	public float _spread = 0f;
	public float _maxDistance = 500f;
	public float _2Dpan = 0f;
}
