/*
 * Rotates ad requests among the Unity Ads, Chartboost and AppLovin SDKs. playAd keeps the current
 * publisher if it reports an ad ready, otherwise scans all three in fixed order, shows the ad on
 * the chosen one, then advances currentPublisher so the next request starts at the following SDK.
 * Chartboost and AppLovin close events unmute the siren that playAd muted, and the result
 * callbacks tell the continue panel whether a rewarded watch completed or failed. Rewarded
 * readiness for AppLovin comes from appLovinHasReward, which its string events keep current.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using ChartboostSDK;

public class AdMediator : MonoBehaviour
{
    enum AdPublishers
    {
        Unity, Chartboost, AppLovin
    }

    /// <summary>
    /// Must equal the number of AdPublishers values, since indices 0 to 2 are cast straight to the
    /// enum.
    /// </summary>
    static int mediatorCount = 3;
    int currentPublisher;

    /// <summary>
    /// Set by AppLovin load events in onAppLovinEventReceived and returned for rewarded AppLovin
    /// availability checks.
    /// </summary>
    bool appLovinHasReward;

    // Start is called before the first frame update
    void Start()
    {
        appLovinHasReward = false;
        //Setup Unity
        if (Application.platform == RuntimePlatform.Android)
            Advertisement.Initialize("YOUR_UNITY_ADS_ANDROID_GAME_ID");
        else
            Advertisement.Initialize("YOUR_UNITY_ADS_IOS_GAME_ID");

        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        AppLovin.InitializeSdk();
        // Registers this object's name so AppLovin events can reach onAppLovinEventReceived here.
        AppLovin.SetUnityAdListener(gameObject.name);
        AppLovin.PreloadInterstitial();
        AppLovin.LoadRewardedInterstitial();

        // Subscribed here and removed in OnDisable, so a disabled mediator gets no close events.
        Chartboost.didCloseInterstitial += didCloseRewardedVideoChartboost;
        Chartboost.setAutoCacheAds(true);
        Chartboost.cacheInterstitial(CBLocation.Default);
        currentPublisher = 0;
    }

    void OnDisable()
    {
        Chartboost.didCloseInterstitial -= didCloseRewardedVideoChartboost;
    }

    public bool adAvailable(bool rewarded)
    {
        // For non-rewarded requests this is always true, because Chartboost and AppLovin return
        // true unconditionally.
        return (publisherAvailable(AdPublishers.Unity,rewarded) || publisherAvailable(AdPublishers.Chartboost,rewarded) || publisherAvailable(AdPublishers.AppLovin,rewarded));
    }

    bool publisherAvailable(AdPublishers publisher, bool isRewarded)
    {
        switch (publisher)
        {
            case AdPublishers.Unity:
                if(isRewarded)
                    return Advertisement.isInitialized && Advertisement.IsReady("rewardedVideo");
                else
                    return Advertisement.isInitialized && Advertisement.IsReady();
            case AdPublishers.Chartboost:
                if(isRewarded)
                    return Chartboost.hasInterstitial(CBLocation.locationFromName("Rewarded"));
                else
                    //Chartboost does not support general / nonrewarded ads
                    return true;
            case AdPublishers.AppLovin:
                if(isRewarded)
                    return appLovinHasReward;
                else
                    return true;
            default:
            return false;
        }
    }

    bool activePublisherAvailable(bool isRewarded)
    {
        return publisherAvailable((AdPublishers)currentPublisher,isRewarded);
    }

    /// <summary>
    /// Scans from Unity to AppLovin and stops at the first ready one; if none is ready,
    /// currentPublisher ends on AppLovin. A failed rewarded AppLovin check also starts a reload.
    /// </summary>
    void switchToAvailablePublisher(bool isRewarded)
    {
        for(int x = 0; x < mediatorCount; x++)
        {
            currentPublisher = x;
            //NOTE: If none are available, the switcher does not need to know because it just plays a preset order
            if(activePublisherAvailable(isRewarded))
            {
                break;
            }
            else if(currentPublisher == (int)AdPublishers.AppLovin)
            {
                if(isRewarded)
                {
                    AppLovin.LoadRewardedInterstitial();
                }
                else
                {
                    AppLovin.PreloadInterstitial();
                }
            }
        }
    }

    public void playAd(bool isRewarded = false)
    {
        if(!activePublisherAvailable(isRewarded))
        {
            switchToAvailablePublisher(isRewarded);
        }
        
        Debug.Log("Should Show Ad");
        switch((AdPublishers)currentPublisher)
        {
            //Unity
            case AdPublishers.Unity:
                Debug.Log("Should Show Unity Ad");
                // Only Unity ads report back through HandleShowUnityResult; the other SDKs report
                // through their own events.
                ShowOptions options = new ShowOptions {resultCallback = HandleShowUnityResult};
                if(isRewarded)
                    Advertisement.Show("rewardedVideo",options);
                else
                    Advertisement.Show();
                break;
            //Chartboost
            case AdPublishers.Chartboost:
                Debug.Log("Should show chartboost ad");
                if(isRewarded)
                {
                    // The siren is muted for Chartboost and AppLovin ads and unmuted by their
                    // close events; Unity ads leave it alone.
                    AudioManager.instance.muteSiren(true);
                    Chartboost.showInterstitial(CBLocation.locationFromName("Rewarded"));
                }
                else
                {
                    AudioManager.instance.muteSiren(true);
                    Chartboost.showInterstitial(CBLocation.Default);
                }
                break;
            case AdPublishers.AppLovin:
                Debug.Log("Should show applovin ad");
                if(isRewarded)
                {
                    AudioManager.instance.muteSiren(true);
                    AppLovin.ShowRewardedInterstitial();
                }
                else
                {
                    AudioManager.instance.muteSiren(true);
                    AppLovin.ShowInterstitial();
                }
                break;
        }

        // Round-robin advance after every call, e.g. after showing Chartboost (1) the next call
        // first tries AppLovin (2), then Unity (0).
        currentPublisher = (currentPublisher + 1) % mediatorCount;
        return;
    }

    void onAppLovinEventReceived(string e)
    {
        // Event strings are matched by substring in this order, so the first matching branch wins.
        if(e.Contains("HIDDENINTER"))
        {
            AppLovin.PreloadInterstitial();
            AudioManager.instance.muteSiren(false);
        }
        else if(e.Contains("HIDDENREWARDED"))
        {
            // The rewarded ad is used up, so it is marked unready and reloaded before the reward
            // goes through onCompleteWatchAd.
            appLovinHasReward = false;
            AppLovin.LoadRewardedInterstitial();
            GameController.instance.continuePanelController.onCompleteWatchAd();
            AudioManager.instance.muteSiren(false);
        }
        else if(e.Contains("LOADEDREWARDED"))
        {
            appLovinHasReward = true;
        }
        else if(e.Contains("LOADREWARDEDFAILED"))
        {
            appLovinHasReward = false;
        }
        else if(e.Contains("REWARDTIMEOUT"))
        {
            // Timeout, early close and rejection all call onDiePressed rather than
            // onCompleteWatchAd.
            GameController.instance.continuePanelController.onDiePressed();
            AudioManager.instance.muteSiren(false);
        }
        else if(e.Contains("USERCLOSEDEARLY"))
        {
            GameController.instance.continuePanelController.onDiePressed();
            AudioManager.instance.muteSiren(false);
        }
        else if(e.Contains("REWARDREJECTED"))
        {
            GameController.instance.continuePanelController.onDiePressed();
            AudioManager.instance.muteSiren(false);
        }
    }

    private void HandleShowUnityResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                GameController.instance.continuePanelController.onCompleteWatchAd();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                GameController.instance.continuePanelController.onDiePressed();
                break;
            // On failure neither continue-panel method is called.
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    void didCloseRewardedVideoChartboost(CBLocation location)
    {
        AudioManager.instance.muteSiren(false);
        // Only closes at the Rewarded location grant the reward; closing a default interstitial
        // just unmutes the siren.
        if(location == CBLocation.locationFromName("Rewarded"))
        {
            GameController.instance.continuePanelController.onCompleteWatchAd();
        }
    }
}
