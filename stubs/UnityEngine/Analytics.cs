// Stand-in for Unity's UnityEngine.Analytics: events are printed, nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("Analytics event " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
            // Always Ok; Unity can also return failure results such as TooManyRequests.
            return AnalyticsResult.Ok;
        }
    }
}
