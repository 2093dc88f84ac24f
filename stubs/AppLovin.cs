// Stand-in for the AppLovin SDK's AppLovin class (ad network, not rebuilt).
using UnityEngine;

public static class AppLovin
{
    private static string listenerName;

    public static void SetSdkKey(string sdkKey)
    {
    }

    public static void InitializeSdk()
    {
        Debug.Log("AppLovin: initialize");
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    public static void PreloadInterstitial()
    {
        Debug.Log("AppLovin: preload interstitial");
    }

    public static void LoadRewardedInterstitial()
    {
        Debug.Log("AppLovin: load rewarded");
        // Reports the load at once, inside this call, while the real SDK reports it only after an
        // ad has been fetched.
        Send("LOADEDREWARDED");
    }

    public static void ShowRewardedInterstitial()
    {
        Debug.Log("AppLovin: show rewarded");
        Send("HIDDENREWARDED");
    }

    public static void ShowInterstitial()
    {
        Debug.Log("AppLovin: show interstitial");
        Send("HIDDENINTER");
    }

    // Events reach the listener object by name, as the SDK's native side does.
    private static void Send(string eventString)
    {
        Debug.Log("AppLovin: event " + eventString);
        GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
        if (listener != null)
            listener.SendMessage("onAppLovinEventReceived", eventString);
    }
}
