// Stand-in for UnityEngine.Analytics: CustomEvent sends nothing and records each event in Analytics.events.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        // Stand-in only: every custom event, in order, with a copy of its data (empty when none was given).
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            var copy = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
            events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, copy));
            return AnalyticsResult.Ok;
        }
    }
}
