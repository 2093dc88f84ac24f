/// <summary>
/// Effects AudioManager plays; the int value indexes AudioManager.audioClips.
/// </summary>
public enum MainAudioType
{
	CashCollect,
	PointAdd,
	Alarm
}
