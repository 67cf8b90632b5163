// Stand-in for the Unity engine's PlayerPrefs, not the engine: int, float and string values kept in memory,
// read from and saved to persistentDataPath/playerprefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		static Store store;
		static string FilePath => Application.persistentDataPath + "/playerprefs.json";
		static Store S => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();

		public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetInt(string key, int value) { DeleteKey(key); S.ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); S.floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); S.strings[key] = value; }
		public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
		public static void DeleteKey(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

		/// <summary>
		/// Nothing in this class writes the file but this method, whereas Unity also writes
		/// PlayerPrefs when the application quits; the tests call Save themselves for that.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(S, options));
		}

		/// <summary>Host side: forgets the values in memory; the next use reads the file again.</summary>
		internal static void HostReset() => store = null;
	}
}
