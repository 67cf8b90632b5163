// Stand-in for the Unity Analytics service, not the service: events are recorded (Analytics.Events) and logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>Host side: every event sent, in order.</summary>
		public static readonly List<(string name, Dictionary<string, object> data)> Events = new List<(string, Dictionary<string, object>)>();

		public static void CustomEvent(string customEventName) => CustomEvent(customEventName, new Dictionary<string, object>());
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add((customEventName, new Dictionary<string, object>(eventData)));
			Debug.Log("[Analytics] " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");
		}

		internal static void HostReset() => Events.Clear();
	}

	public static class AnalyticsEvent
	{
		public static void FirstInteraction() => Analytics.CustomEvent("first_interaction");
	}
}
