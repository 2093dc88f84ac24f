/*
 * Shows a popup for one finished achievement: show credits the reward to the player's cash at
 * once, fills the three texts and plays the Show animation. onComplete hides the popup and fires
 * onCompleteCallback, which AchievementsManager uses to show the next queued popup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AchievementCompleteData
{
    public string title;
    public string description;
    public int reward;
}

public class AchievementShowController : MonoBehaviour
{
    public TextMeshProUGUI achievementTitleText;
    public TextMeshProUGUI achievementDescriptionText;
    public TextMeshProUGUI rewardAmountText;
    public Animator animator;
    public System.Action onCompleteCallback;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void show(string title, string description, int reward)
    {
        // Cash is added when the popup opens, so the reward does not depend on onComplete ever
        // running.
        GameController.instance.addCash(reward);
        gameObject.SetActive(true);
        achievementTitleText.SetText(title);
        achievementDescriptionText.SetText(description);
        rewardAmountText.SetText("+" + reward.ToString());
        animator.Play("Show");
    }

    public void onComplete()
    {
        gameObject.SetActive(false);
        if(onCompleteCallback != null)
        {
            onCompleteCallback.Invoke();
        }
    }
}
