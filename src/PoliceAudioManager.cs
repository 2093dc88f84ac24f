using UnityEngine;

/// <summary>
/// Plays the police voice clips. GameController clears hasPlayedRandom at each run's reset, so one
/// random clip plays per run.
/// </summary>
public class PoliceAudioManager : MonoBehaviour
{
	public bool hasPlayedRandom;
	public AudioSource player;
	public AudioClip[] randomClips;

	public void playAudioType(PoliceAudioType type)
	{
		if (type == PoliceAudioType.Random && !hasPlayedRandom && AudioManager.instance.soundEnabled)
		{
			hasPlayedRandom = true;
			player.clip = randomClips[Random.Range(0, randomClips.Length)];
			player.Play();
		}
	}
}
