// Stand-in for UnityEngine.PlayerPrefs: kept in PlayerPrefs.json under the persistent data path,
// read on first use and written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public SortedDictionary<string, int> ints { get; set; } = new();
			public SortedDictionary<string, float> floats { get; set; } = new();
			public SortedDictionary<string, string> strings { get; set; } = new();
		}

		static Store store;
		static string file;

		static Store Prefs
		{
			get
			{
				var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (path != file)
				{
					file = path;
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return store;
			}
		}

		/// <summary>
		/// Unity's PlayerPrefs.Save is public, but this one is private. The stub has no DeleteKey
		/// or DeleteAll either.
		/// </summary>
		static void Save()
		{
			var s = Prefs;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonSerializer.Serialize(s, new JsonSerializerOptions { WriteIndented = true }));
		}

		static void Remove(string key)
		{
			Prefs.ints.Remove(key);
			Prefs.floats.Remove(key);
			Prefs.strings.Remove(key);
		}

		public static int GetInt(string key, int defaultValue = 0) => Prefs.ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Prefs.floats.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.strings.TryGetValue(key, out var v) ? v : defaultValue;
		public static bool HasKey(string key) => Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Prefs.ints[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			Prefs.floats[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Prefs.strings[key] = value;
			Save();
		}
	}
}
