// Stand-in for the AppsFlyer SDK's AppsFlyer class (attribution analytics, not rebuilt).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setAppID(string appId)
    {
    }

    public static void trackAppLaunch()
    {
        Debug.Log("AppsFlyer: app launch");
    }

    public static void init(string devKey, string callbackObject)
    {
        Debug.Log("AppsFlyer: init, callbacks to " + callbackObject);
    }

    /// <summary>
    /// Only logs; the real SDK sends the event and its values to AppsFlyer.
    /// </summary>
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string data = eventValues == null || eventValues.Count == 0 ? ""
            : " {" + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)) + "}";
        Debug.Log("AppsFlyer: " + eventName + data);
    }
}
