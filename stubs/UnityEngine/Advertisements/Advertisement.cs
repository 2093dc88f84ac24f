// Stand-in for the Unity Ads SDK's UnityEngine.Advertisements (ad network, not rebuilt).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed, Skipped, Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // The outcome every placement show reports; a test may set Skipped or Failed.
        public static ShowResult result = ShowResult.Finished;
        // Whether a placement has an ad loaded once initialized; a test may clear it.
        public static bool ready = true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("Unity Ads: initialize " + gameId);
        }

        public static bool IsReady() => isInitialized && ready;

        public static bool IsReady(string placementId) => isInitialized && ready;

        public static void Show()
        {
            Debug.Log("Unity Ads: show");
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Unity Ads: show " + placementId);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
