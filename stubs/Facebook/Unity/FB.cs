// Stand-in for the Facebook SDK's Facebook.Unity FB entry point (sign-in and app-event analytics, not rebuilt).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IAccessTokenRefreshResult : IResult
    {
    }

    public static class AppEventParameterName
    {
        public const string Description = "fb_description";
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// A fixed value; the real SDK returns the app ID set in its Facebook settings.
        /// </summary>
        public static string AppId => "YOUR_FACEBOOK_APP_ID";

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            // Ready at once and onHideUnity is never called; the real SDK initializes
            // asynchronously.
            IsInitialized = true;
            Debug.Log("Facebook: initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook: activate app");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string value = valueToSum.HasValue ? " value=" + valueToSum.Value : "";
            string data = parameters == null || parameters.Count == 0 ? ""
                : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
            // Only logs; the real SDK sends the event to Facebook.
            Debug.Log("Facebook: " + logEvent + value + data);
        }

        public static class Mobile
        {
            // Nobody signs in here, so a refresh always answers with an error.
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                callback?.Invoke(new AccessTokenRefreshResult());
            }
        }

        private class AccessTokenRefreshResult : IAccessTokenRefreshResult
        {
            public string Error => "No user is logged in";
            public string RawResult => null;
            public bool Cancelled => false;
        }
    }
}
