// Stand-in for the Firebase SDK's Firebase.Analytics (analytics service, not rebuilt).
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly string value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        private static bool collectionEnabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            collectionEnabled = enabled;
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (!collectionEnabled)
                return;
            string data = parameters.Length == 0 ? ""
                : " {" + string.Join(", ", parameters.Select(p => p.name + "=" + p.value)) + "}";
            // Only logs; the real SDK queues the event for upload to Firebase.
            Debug.Log("Firebase: " + name + data);
        }
    }
}
