/*
 * Runs the car selection screen. show pauses the game with timeScale 0, fills each cell from
 * GameController's unlock and price lists and fades the background in, while hide plays the hide
 * animations and fades out before unpausing. Picking an unlocked car selects it and closes the
 * panel; a locked car opens a confirm step whose result goes to onPurchaseConfirmed or
 * onPurchaseCancelled. Both coroutines step per frame or on unscaled time, so they still progress
 * while paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CarSelectionPanelController : MonoBehaviour
{
    public float showTime;

    public Image backgroundImage;
    public GameObject scrollView;
    public Animator[] cardAnimators;
    public Animator panelAnimator;
    public Animator carAvailableAnimator;

    public SelectCarCell[] carCells;

    public TextMeshProUGUI cashAmountText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void show()
    {
        if(carAvailableAnimator.gameObject.activeSelf)
        {
            carAvailableAnimator.Play("CarAvailableHide");
        }
        AudioManager.instance.muteSiren(true);
        cashAmountText.SetText(GameController.instance.playerCash.ToString());
        // carCells, cardAnimators and GameController's car arrays are indexed alike, so cell x is
        // car x.
        int selectedCar = GameController.instance.selectedCar;
        for(int x = 0; x < carCells.Length; x++)
        {
            carCells[x].setup(GameController.instance.carsUnlocked[x],GameController.instance.carPrices[x]);
            carCells[x].setSelected(x == selectedCar);
        }
        //Pause the Game
        Time.timeScale = 0f;
        gameObject.SetActive(true);
        StartCoroutine(animateBackground(0f,1f,false));
    }

    public void selectCar(int index)
    {
        if(GameController.instance.carsUnlocked[index])
        {
            GameController.instance.selectNewCar(index);
            hide();
        }
        else
        {
            cardAnimators[index].Play("ConfirmPurchaseShow");
        }
    }

    public void onPurchaseConfirmed(int index)
    {
        // The countdown's arguments are read before unlockCar runs, so the display goes from the
        // old cash down by the price over 2 seconds.
        if(GameController.instance.playerCash >= GameController.instance.carPrices[index])
        {
            //Do Purchase
            StartCoroutine(cashCountdown(GameController.instance.playerCash,GameController.instance.playerCash - GameController.instance.carPrices[index],2f));

            GameController.instance.unlockCar(index);
            // previousCar is read before selectNewCar so the old cell can be deselected.
            int previousCar = GameController.instance.selectedCar;
            carCells[index].setup(GameController.instance.carsUnlocked[index],GameController.instance.carPrices[index]);
            carCells[index].setSelected(true);
            carCells[previousCar].setSelected(false);
            GameController.instance.selectNewCar(index);
            cardAnimators[index].Play("ConfirmPurchaseHide");
        }
        else
        {
            //You dont have enough money
            cardAnimators[index].Play("ConfirmPurchaseHideCancel");
        }
    }

    public void onPurchaseCancelled(int index)
    {
        cardAnimators[index].Play("ConfirmPurchaseHideCancel");
    }

    public void hide()
    {
        AudioManager.instance.muteSiren(false);
        foreach(Animator anim in cardAnimators)
        {
            anim.Play("Hide");
        }
        panelAnimator.Play("Hide");
        // The fade-out starts after a 1 second real-time delay, once the Hide animations have
        // begun.
        StartCoroutine(animateBackground(1f,0f,true,1f));
    }

    IEnumerator cashCountdown(int startCash, int endCash, float maxTime)
    {
        // The per-frame step assumes the game runs at targetFrameRate, e.g. 1000 to 400 over 2 s
        // at 60 fps is 5 per frame for 120 frames; the final SetText lands exactly on endCash.
        float deltaCash = (startCash - endCash) / maxTime / Application.targetFrameRate;
        for (float t = startCash; t > endCash; t-= deltaCash)
        {
            cashAmountText.SetText(Mathf.RoundToInt(t).ToString());
            yield return null;
        }
        cashAmountText.SetText(endCash.ToString());
    }

    IEnumerator animateBackground(float startAlpha, float endAlpha, bool hideAfter, float delay = 0f)
    {
        if(delay > 0f)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        Color startColor = new Color(backgroundImage.color.r,backgroundImage.color.g,backgroundImage.color.b,startAlpha);
        Color endColor = new Color(startColor.r,startColor.g,startColor.b,endAlpha);
        // t advances by real frame time over showTime, so the fade runs at timeScale 0; the final
        // assignment covers the step that overshoots 1.
        for(float t = 0f; t <= 1f; t+= Time.unscaledDeltaTime / showTime)
        {
            backgroundImage.color = Color.Lerp(startColor,endColor,t);
            yield return null;
        }
        backgroundImage.color = endColor;

        // Only the hide path restores timeScale to 1; the scroll view appears only after the
        // fade-in ends.
        if(hideAfter)
        {
            scrollView.SetActive(false);
            gameObject.SetActive(false);
            Time.timeScale = 1f;
        }
        else
        {
            scrollView.SetActive(true);
        }
    }
}
