/// <summary>
/// Clips PoliceAudioManager plays.
/// </summary>
public enum PoliceAudioType
{
	Random
}
