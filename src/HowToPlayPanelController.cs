/*
 * Pauses the game and mutes the siren while the tutorial panel shows. hide restores both and plays
 * the panel's Hide animation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TMPro;

using UnityEngine.Advertisements;

public class HowToPlayPanelController : MonoBehaviour
{
	public Animator animator;
	// Start is called before the first frame update
	void Start()
	{

	}

	public void show()
	{
		AudioManager.instance.muteSiren(true);
		Time.timeScale = 0f;
		gameObject.SetActive(true);
	}

	public void hide()
	{
		AudioManager.instance.muteSiren(false);
		Time.timeScale = 1f;
		animator.Play("Hide");
	}
}
