using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves the cop car along a two-point path as the gauge fills. A full gauge ends the run.
/// </summary>
public class ProgressBarCopCar : MonoBehaviour
{
	public RectTransform thisRect;
	
	public RectTransform[] path;

	public CopProgressBarMaskHandler maskHandler;

	public PoliceLightsOverlay policeLights;

	public AudioSource sirenAudioSource;

	//Percentage bar is when police lights show up
	public float policeLightsShowTime;

	//get it between 0-1, used for police lights
	private float policeLightsRelativeTime;

	public float delta;

	private float checkDelta;

	private bool lightsActive;

	/// <summary>
	/// Light progress is rescaled over what is left above the show time. Example: a show time of
	/// 0.7 gives a relative time of 0.3, so a progress of 0.85 drives the lights at 0.5.
	/// </summary>
	private void Start() 
	{
		//set up relative time
		policeLightsRelativeTime = 1.0f - policeLightsShowTime;
		
		lightsActive = false;
	}

	public void setNewProgress(float progress)
	{
		// Progress also sets the siren volume, so it is expected to stay between 0 and 1.
		sirenAudioSource.volume = progress;
		thisRect.anchoredPosition = Vector2.Lerp(path[0].anchoredPosition, path[1].anchoredPosition, progress);
		if(lightsActive)
		{
			//turn off if we don't need them/
			if(progress < policeLightsShowTime)
			{
				lightsActive = false;
				policeLights.gameObject.SetActive(false);
			}

			//update each frame once we're on
			policeLights.setProgress( (progress - policeLightsShowTime) / policeLightsRelativeTime);
		}
		else if(progress > policeLightsShowTime)
		{
			//then we can actually set lights to on
			lightsActive = true;
			policeLights.gameObject.SetActive(true);
		}

		//update overlay
		maskHandler.updateProgress();

		//check if we lose
		if(progress >= 1.0f)
		{
			GameController.instance.analytics.logEvent("Lost", "type", "Police");
			GameController.instance.onLose(true);
		}
		else if(progress >= 0.50f)
		{
			//siren when we start vegging off
			AudioManager.instance.policeAudioManager.playAudioType(PoliceAudioType.Random);
		}

	}

	public void subtractProgress(float progress)
	{
		// Clamps at zero so the gauge never goes negative.
		if(progress > delta)
			delta = 0.0f;
		else
			delta -= progress;
	}

	/// <summary>
	/// The gauge rises 0.2 per second, so with no subtraction a run ends after about 5 seconds.
	/// </summary>
	void Update() {

		//increase it
		delta += 0.2f * Time.deltaTime;
		setNewProgress(delta);
		
	}
}
