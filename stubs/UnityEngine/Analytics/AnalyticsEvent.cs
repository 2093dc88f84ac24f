// Stand-in for Unity Analytics' UnityEngine.Analytics AnalyticsEvent (analytics service, not rebuilt).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null || eventData.Count == 0 ? ""
                : " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}";
            Debug.Log("Unity Analytics: " + customEventName + data);
            // Always Ok; real Unity Analytics can report failures such as disabled analytics.
            return AnalyticsResult.Ok;
        }
    }
}
