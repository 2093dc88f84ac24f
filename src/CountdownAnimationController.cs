/*
 * Runs the continue prompt. show freezes game time and picks the free or ad wording based on the
 * remove-ads purchase, and startCountdown then runs a 5-second bar and digit countdown on unscaled
 * time. Continuing either resets the car at once or requests an ad, in which case
 * onCompleteWatchAd later hides the panel and resets the car. Letting the bar run out or pressing
 * die ends the run through onLose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CountdownAnimationController : MonoBehaviour
{
    public float countdownTime;

    public Image progressImage;

    public TextMeshProUGUI countdownText;

    public TextMeshProUGUI titleText;

    public Image watchAdButtonImage;
    public Sprite watchAdRegularSprite;
    public Sprite watchAdFreeSprite;

    public GameObject freeText;

    /// <summary>
    /// The digit shown on screen, counting down from 5 to 0.
    /// </summary>
    int currentTime;

    public RectTransform countdownTextRect;

    public Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void show()
    {
        freeText.SetActive(GameController.instance.iapHandler.removeAdsPurchased);
        if (GameController.instance.iapHandler.removeAdsPurchased)
        {
            titleText.SetText("USE CONTINUE?");
            watchAdButtonImage.sprite = watchAdFreeSprite;
        }
        else
        {
            titleText.SetText("WATCH AD TO CONTINUE?");
            watchAdButtonImage.sprite = watchAdRegularSprite;
        }

        // A time scale of 0 pauses gameplay, so every timer here uses unscaled time or realtime
        // waits to keep running.
        Time.timeScale = 0.0f;

        gameObject.SetActive(true);
    }

    public void startCountdown()
    {
        currentTime = 5;

        countdownText.SetText(currentTime.ToString());

        StartCoroutine(countDownProgress());

        StartCoroutine(countDownTime());
    }

    public void onWatchAdPressed()
    {
        // Stopping the coroutines halts the countdown, so its expiry cannot call onDiePressed
        // after the player has chosen to continue.
        StopAllCoroutines();

        if (GameController.instance.iapHandler.removeAdsPurchased)
        {
            animator.Play("Hide");

            GameController.instance.resetCar();

            GameController.instance.analytics.logEvent("Used Free Continue");
        }
        else
        {
            // In this branch the panel stays visible; hiding it and resetting the car happen in
            // onCompleteWatchAd.
            GameController.instance.adMediator.playAd(true);
            GameController.instance.analytics.logEvent("Selected Watch to Continue");
        }
    }

    public void onCompleteWatchAd()
    {
        animator.Play("Hide");

        GameController.instance.resetCar();
    }

    public void onDiePressed()
    {
        StopAllCoroutines();

        currentTime = 0;

        Debug.Log("Die Pressed");

        animator.Play("Hide");

        GameController.instance.gameStatus = GameStatus.InPlay;

        GameController.instance.onLose(false);

        GameController.instance.analytics.logEvent("Cancelled Continue");
    }

    IEnumerator countDownProgress()
    {
        // i grows by unscaledDeltaTime/5, so the fill drains from full to empty over about 5 real
        // seconds, and reaching the end is handled as a die press.
        for (float i = 0.0f; i <= 1.0f; i += (Time.unscaledDeltaTime/5.0f))
        {
            progressImage.fillAmount = Mathf.Lerp(1.0f, 0.0f, i);

            yield return null;
        }

        progressImage.fillAmount = 0.0f;

        onDiePressed();
    }

    IEnumerator countDownTime()
    {
        // Each 1 s step starts the shrink at 0.8 s and decrements the digit in the same frame.
        // When the 0.1 s shrink ends, the text shows the new value and grows back.
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSecondsRealtime(0.8f);

            StartCoroutine(animateTime());

            currentTime--;

            yield return new WaitForSecondsRealtime(0.2f);
        }
    }

    private IEnumerator animateTime()
    {
        Vector3 startScale = Vector3.one;
        Vector3 endScale = Vector3.zero;

        for (float i = 0.0f; i <= 1.0f; i += Time.unscaledDeltaTime/0.1f)
        {
            countdownTextRect.localScale = Vector3.Lerp(startScale, endScale, i);

            yield return null;
        }

        countdownText.SetText(currentTime.ToString());

        for (float i = 0.0f; i <= 1.0f; i += Time.unscaledDeltaTime/0.1f)
        {
            countdownTextRect.localScale = Vector3.Lerp(endScale, startScale, i);

            yield return null;
        }
    }
}
