// Stand-in for UnityEngine.Analytics: no analytics service here; each event is recorded in
// Engine.Events and logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            Engine.Events.Add((customEventName, eventData));
            Debug.Log("Analytics: " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))));
        }
    }
}
