// Stand-in for the Unity engine's Remote Settings service, not the service: values that the host sets,
// and Updated raised on ForceUpdate().
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class RemoteSettings
	{
		public delegate void UpdatedEventHandler();
		public static event UpdatedEventHandler Updated;
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue) =>
			values.TryGetValue(key, out object v) ? (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static bool GetBool(string key, bool defaultValue = false) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);

		/// <summary>Fetches the settings (here: those the host set) and raises Updated.</summary>
		public static void ForceUpdate() => Updated?.Invoke();

		/// <summary>Host side: a value as the dashboard would hold it; seen by the game after ForceUpdate().</summary>
		public static void Set(string key, object value) => values[key] = value;
		internal static void HostReset() { values.Clear(); Updated = null; }
	}
}
