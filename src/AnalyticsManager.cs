/*
 * Starts the Firebase, Facebook and AppsFlyer SDKs and forwards each custom event to Unity
 * Analytics, Firebase, Facebook App Events and AppsFlyer. The logEvent overloads differ only in
 * how parameters are packed. Unity and Facebook take the object dictionary as is, while Firebase
 * and AppsFlyer get each value converted with ToString.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Firebase.Analytics;
using Facebook.Unity;

public class AnalyticsManager : MonoBehaviour
{
    void Start()
    {
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        if (!FB.IsInitialized) {
	        // Initialize the Facebook SDK
	        FB.Init(FBInitCallback, FBOnHideUnity);
        } else {
	        // Already initialized, signal an app activation App Event
	        FB.ActivateApp();
        }
        
	    AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY");
        
        // iOS and Android set up AppsFlyer differently: iOS tracks the launch directly, while
        // Android goes through init with a callback object name. Other platforms only get the dev
        // key.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
		    AppsFlyer.setAppID ("YOUR_IOS_APP_ID");
		    AppsFlyer.trackAppLaunch ();
        } else if (Application.platform == RuntimePlatform.Android) {
            AppsFlyer.setAppID ("YOUR_ANDROID_PACKAGE_NAME");
		    AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY","AppsFlyerTrackerCallbacks");
        }
    }

    private void FBInitCallback() {
	    // If Init did not succeed, the failure is only logged and the app goes on without
	    // activation.
	    if (FB.IsInitialized) {
		    FB.ActivateApp();
	    } else {
		    Debug.Log("Failed to Initialize the Facebook SDK");
	    }
    }

    private void FBOnHideUnity(bool isGameShown) {
    }

    //Custom Event Reference: https://docs.unity3d.com/2019.2/Documentation/ScriptReference/Analytics.AnalyticsEvent.Custom.html

    public void logEvent(string eventName)
    {
        // With no parameters, AppsFlyer still gets a one-entry dictionary whose value is the
        // string "null".
        AnalyticsEvent.Custom(eventName);
        FirebaseAnalytics.LogEvent(eventName);
        FB.LogAppEvent(eventName);
	    AppsFlyer.trackRichEvent (eventName, new Dictionary<string, string>() {
		    { "value","null" }
        });
    }

    public void logEvent(string eventName, string data1Title, object data1Info)
    {
        Dictionary<string,object> collectedData = new Dictionary<string, object>(){
            {data1Title,data1Info}
        };
        AnalyticsEvent.Custom(eventName,collectedData);
        FB.LogAppEvent(eventName,null,collectedData);
        FirebaseAnalytics.LogEvent(eventName,new Parameter[]{
            new Parameter(data1Title,data1Info.ToString())
        });
        Dictionary<string,string> dataShort = new Dictionary<string,string>();
        foreach(string key in collectedData.Keys)
        {
            dataShort.Add(key,collectedData[key].ToString());
        }
        AppsFlyer.trackRichEvent (eventName, dataShort);
    }

    /// <summary>
    /// The two titles must differ, since the dictionary initializer throws on a duplicate key.
    /// </summary>
    public void logEvent(string eventName, string data1Title, object data1Info, string data2Title, object data2Info)
    {
        Dictionary<string,object> collectedData = new Dictionary<string, object>(){
            {data1Title,data1Info},
            {data2Title,data2Info}
        };
        AnalyticsEvent.Custom(eventName,collectedData);
        FB.LogAppEvent(eventName,null,collectedData);
        FirebaseAnalytics.LogEvent(eventName,new Parameter[]{
            new Parameter(data1Title,data1Info.ToString()),
            new Parameter(data2Title,data2Info.ToString())
        });
        Dictionary<string,string> dataShort = new Dictionary<string,string>();
        foreach(string key in collectedData.Keys)
        {
            dataShort.Add(key,collectedData[key].ToString());
        }
        AppsFlyer.trackRichEvent (eventName, dataShort);
    }

    /// <summary>
    /// Takes any number of parameters; every value must be non-null, since each is converted with
    /// ToString for Firebase and AppsFlyer.
    /// </summary>
    public void logEvent(string eventName, Dictionary<string,object> data)
    {
        AnalyticsEvent.Custom(eventName,data);
        FB.LogAppEvent(eventName,null,data);
        // Firebase parameters are filled in the dictionary's enumeration order, and index tracks
        // the next free slot.
        Parameter[] fireBaseData = new Parameter[data.Count];
        int index = 0;
        foreach(string key in data.Keys)
        {
            fireBaseData[index] = new Parameter(key,data[key].ToString());
            index++;
        }
        FirebaseAnalytics.LogEvent(eventName,fireBaseData);
        Dictionary<string,string> dataShort = new Dictionary<string,string>();
        foreach(string key in data.Keys)
        {
            dataShort.Add(key,data[key].ToString());
        }
        AppsFlyer.trackRichEvent (eventName, dataShort);
    }
}
