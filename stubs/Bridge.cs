// Stand-in for the native analytics bridge: writes the event to the log.
using UnityEngine;

namespace AlleTro
{
    public static class Bridge
    {
        public static void logEventGoogleAnalytics(string category, string action, string label) =>
            Debug.Log("Analytics: " + category + ", " + action + ", " + label);
    }
}
