using UnityEngine;

/// <summary>
/// Added by soundPlayer to a channel played in realtime mode: while attached, the channel's volume
/// follows the settings volume scaled by the time scale, so it fades with slow motion and is
/// silent while time stands still.
/// </summary>
public class TMP_realitimeVolumeAdjust : MonoBehaviour {
	public audioSourceType _type;
	
	void Update () {
		audio.volume = SparkleSettingsManager.instance.currentSettings.volume * Time.timeScale;
	}
}
