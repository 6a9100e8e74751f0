// Stand-in for the Unity engine's Analytics (UnityEngine.Analytics): events are printed, not sent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            Console.WriteLine("Analytics.CustomEvent: " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
