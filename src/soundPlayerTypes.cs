/// <summary>
/// What a channel with a TMP_realitimeVolumeAdjust plays.
/// </summary>
public enum audioSourceType
{
	Music,
	SFX
}
