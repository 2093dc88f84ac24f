/*
 * Plays sound effects and background music through a fixed pool of AudioSources used in turn, with
 * the sound and music switches saved in PlayerPrefs. One-shot, timed and looping effects each take
 * the next source in players. Looping effects record their coroutine per MainAudioType in
 * activeCoRoutines, so interruptAudioType can stop it and any source still holding that clip.
 * FixedUpdate moves the background music on to the next track when the current one ends. Start
 * must run before other calls, since it sets instance and creates the dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public PoliceAudioManager policeAudioManager;
	public AudioClip[] audioClips;
	public AudioClip[] backgroundMusic;
	public AudioSource[] players;
	public AudioSource backgroundAudioPlayer;
	/// <summary>
	/// Assigned in Start, so it stays null until this component's Start has run.
	/// </summary>
	public static AudioManager instance;
	public bool musicEnabled;
	public bool soundEnabled;
	public AudioSource sirenAudioSource;
	private int activeAudioSource;
	private int currentBackgroundMusic;

	private Dictionary<MainAudioType, Coroutine> activeCoRoutines;
	private int activeID;

	void Start()
	{
		activeID = 0;
		activeCoRoutines = new Dictionary<MainAudioType, Coroutine>();
		instance = this;
		soundEnabled = PlayerPrefs.GetInt("sound_enabled", 1) == 1;
		musicEnabled = PlayerPrefs.GetInt("music_enabled", 1) == 1;
		activeAudioSource = 0;
		// Music starts at track index 1, and FixedUpdate wraps with modulo: with 3 tracks it plays
		// 1, 2, 0, 1.
		currentBackgroundMusic = 1;

		sirenAudioSource.mute = !soundEnabled;

		if (musicEnabled)
		{
			backgroundAudioPlayer.clip = backgroundMusic[currentBackgroundMusic];
			backgroundAudioPlayer.Play();
		}
	}

	public void muteSiren(bool mute)
	{
		if (mute)
		{
			sirenAudioSource.mute = true;
		}
		else
		{
			// Unmuting takes effect only while sound is enabled.
			sirenAudioSource.mute = soundEnabled ? false : true;
		}		
	}

	public void setBackgroundMusicVolume(float volume)
	{
		backgroundAudioPlayer.volume = volume;
	}

	public void setSoundEnabled(bool sEnabled)
	{
		soundEnabled = sEnabled;
		PlayerPrefs.SetInt("sound_enabled", soundEnabled ? 1 : 0);
		sirenAudioSource.mute = !sEnabled;
	}

	public void setMusicEnabled(bool mEnabled)
	{
		musicEnabled = mEnabled;
		// Enabling starts nothing here; FixedUpdate sees the stopped player and plays the
		// following track.
		if (!mEnabled)
		{
			backgroundAudioPlayer.Stop();
		}
		PlayerPrefs.SetInt("music_enabled", musicEnabled ? 1 : 0);
	}

	public void playAudioType(MainAudioType type)
	{
		if (soundEnabled) {
			players[activeAudioSource].clip = audioClips[(int)type];
			players[activeAudioSource].volume = 1f;
			players[activeAudioSource].Play();
			// With 3 players the index runs 0, 1, 2, 0, so a long clip is cut off when its source
			// comes round again.
			activeAudioSource = (activeAudioSource + 1) % players.Length;
		}
	}

	public void playAudioTypeForSeconds(MainAudioType type, float seconds)
	{
		if (soundEnabled) {
			players[activeAudioSource].clip = audioClips[(int)type];
			players[activeAudioSource].volume = 1f;
			players[activeAudioSource].Play();
			// This coroutine is not stored in activeCoRoutines, so interruptAudioType cannot stop
			// it.
			StartCoroutine(playAudioForSeconds(players[activeAudioSource], seconds, activeID));
			activeID += 1;
			activeAudioSource = (activeAudioSource + 1) % players.Length;
		}
	}

	private IEnumerator playAudioForSeconds(AudioSource player, float seconds, int instanceID)
	{
		float time = 0f;
		// Each frame the clip has ended, it restarts until seconds of scaled time have passed.
		while (time < seconds)
		{
			time += Time.deltaTime;
			if (!player.isPlaying)
			{
				player.Play();
			}
			yield return null;
		}
	}

	public void interruptAudioType(MainAudioType type)
	{
		// Only types started through playAudioTypeUntilInterrupt are in the dictionary, so other
		// types do nothing here.
		if (activeCoRoutines.ContainsKey(type))
		{
			StopCoroutine(activeCoRoutines[type]);
			activeCoRoutines.Remove(type);
			foreach (AudioSource player in players)
			{
				// Matches by clip, so a source holding the same clip from playAudioType also
				// stops.
				if (player.clip == audioClips[(int)type])
				{
					player.Stop();
				}
			}
		}
	}

	public void playAudioTypeUntilInterrupt(MainAudioType type)
	{
		interruptAudioType(type);
		// The clip is set even while sound is off, so the coroutine starts it once sound is
		// enabled.
		players[activeAudioSource].clip = audioClips[(int)type];
		if (soundEnabled)
		{
			players[activeAudioSource].volume = .15f;
			players[activeAudioSource].Play();
		}
		// A second call for the same type first interrupts the one already playing.
		activeCoRoutines[type] = StartCoroutine(playAudioUntilStopped(players[activeAudioSource], activeID));
		activeID += 1;
		activeAudioSource = (activeAudioSource + 1) % players.Length;
	}

	private IEnumerator playAudioUntilStopped(AudioSource player, int instanceID)
	{
		AudioClip clip = player.clip;
		float time = 0f;
		// Loops for about 10000 seconds, restarting the clip whenever it ends while sound is on, until
		// the round-robin hands the source to another clip.
		while (time < 10000f && player.clip == clip)
		{
			time += Time.deltaTime;
			if (!player.isPlaying && soundEnabled)
			{
				player.Play();
			}
			yield return null;
		}

		// Restores full volume after the looping effect's 0.15 for whatever uses this source next.
		player.volume = 1f;
	}

	private void FixedUpdate()
	{
		if (musicEnabled)
		{
			if (!backgroundAudioPlayer.isPlaying)
			{
				currentBackgroundMusic = (currentBackgroundMusic + 1) % backgroundMusic.Length;
				backgroundAudioPlayer.clip = backgroundMusic[currentBackgroundMusic];
				backgroundAudioPlayer.Play();
			}
		}
	}
}
