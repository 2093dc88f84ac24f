/*
 * Plays the lose sequence. A mask first shrinks to zero with the lose sprite. The game then shows
 * post-game info and resets. Finally the mask grows back with the show sprite, returns to the
 * pre-game panel and deactivates the panel. runLostAnimation stops earlier coroutines so only one
 * sequence runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LostPanelController : MonoBehaviour
{
	public RectTransform maskRect;
	public Image maskImage;
	public Sprite onLoseMaskSprite;
	public Sprite onShowMaskSprite;

	public float maskAnimationTime;
	private Vector2 startRectSize;
	private Coroutine activeCo;
	public bool isNewHighScore;

	void Awake()
	{
		startRectSize = maskRect.sizeDelta;
	}

	public void runLostAnimation(bool newHighScore)
	{
		isNewHighScore = newHighScore;
		gameObject.SetActive(true);
		StopAllCoroutines();
		maskRect.localScale = Vector3.one;
		StartCoroutine(animateMaskLost());
	}

	IEnumerator animateMaskHide()
	{
		maskImage.sprite = onShowMaskSprite;		
		Vector3 startScale = Vector3.zero;
		Vector3 endScale = Vector3.one;

		for (float lerp = 0f; lerp <= 1f; lerp += Time.deltaTime / maskAnimationTime)
		{
			maskRect.localScale = Vector3.Lerp(startScale, endScale, lerp);
			yield return null;
		}

		maskRect.localScale = endScale;
		GameController.instance.showPreGamePanel();
		// Play status is set only after the grow finishes and the pre-game panel shows.
		GameController.instance.gameStatus = GameStatus.InPlay;

		gameObject.SetActive(false);
	}

	IEnumerator animateMaskLost()
	{
		maskImage.sprite = onLoseMaskSprite;
		Vector3 startScale = Vector3.one;
		Vector3 endScale = Vector3.zero;

		// Unscaled and not divided by maskAnimationTime, the shrink takes about one real second
		// whatever the time scale.
		for (float lerp = 0f; lerp <= 1f; lerp += Time.unscaledDeltaTime)
		{
			maskRect.localScale = Vector3.Lerp(startScale, endScale, lerp);
			yield return null;
		}

		maskRect.localScale = endScale;
		GameController.instance.showPostGameInfo(isNewHighScore);
		GameController.instance.resetGame(false);
		StartCoroutine(animateMaskHide());
	}
}
