// Stand-in for Unity's PlayerPrefs: a JSON file in the host's data folder, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		// Each value is kept with a type letter: "i12", "f0.5", "sText".
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "prefs.json"); } }
		internal static void Reload() { values = null; }
		static Dictionary<string, string> Values {
			get {
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return values;
			}
		}
		static string Get(string key, char type) { return Values.TryGetValue(key, out var v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null; }
		/// <summary>
		/// Unity writes to disk only on Save or when the application quits. This stub rewrites the
		/// whole file on every Set.
		/// </summary>
		static void Set(string key, char type, string value) { Values[key] = type + value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() {
			try {
				var temp = FilePath + ".tmp";
				File.WriteAllText(temp, JsonSerializer.Serialize(Values));
				File.Move(temp, FilePath, true);
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
				throw new PlayerPrefsException("Could not save preferences: " + e.Message);
			}
		}
	}

	public class PlayerPrefsException : Exception {
		public PlayerPrefsException(string error) : base(error) { }
	}
}
