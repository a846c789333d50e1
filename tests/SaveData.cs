using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using jp.co.Fentatro.CQGrowApp.Common;

/// The saved game in DATA/prefs.json as PlayDataManager keeps it: PlayerPrefs string "playData"
/// (stored as "s" + text), the text being the Base64 of PlayData in BinaryFormatter form.
static class SaveData {
	const string Key = "playData";

	static Dictionary<string, string> Prefs(string dataFolder) {
		var path = Path.Combine(dataFolder, "prefs.json");
		return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
	}

	/// The saved PlayData, or null when there is none.
	public static PlayData Read(string dataFolder) {
		if (!Prefs(dataFolder).TryGetValue(Key, out var value) || !value.StartsWith("s")) return null;
		using var stream = new MemoryStream(Convert.FromBase64String(value.Substring(1)));
		return (PlayData)new BinaryFormatter().Deserialize(stream);
	}

	/// Replaces the saved PlayData, keeping the other PlayerPrefs.
	public static void Write(string dataFolder, PlayData data) {
		var prefs = Prefs(dataFolder);
		using var stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, data);
		prefs[Key] = "s" + Convert.ToBase64String(stream.ToArray());
		File.WriteAllText(Path.Combine(dataFolder, "prefs.json"), JsonSerializer.Serialize(prefs));
	}
}
