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

	/// All the PlayerPrefs saved in DATA/prefs.json (none when there is no file).
	public static Dictionary<string, string> Prefs(string dataFolder) {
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
		WritePrefs(dataFolder, prefs);
	}

	/// Replaces all the PlayerPrefs in DATA/prefs.json.
	public static void WritePrefs(string dataFolder, Dictionary<string, string> prefs) {
		File.WriteAllText(Path.Combine(dataFolder, "prefs.json"), JsonSerializer.Serialize(prefs));
	}

	/// Changes the saved PlayData in place.
	public static void Change(string dataFolder, Action<PlayData> change) {
		var play = Read(dataFolder);
		change(play);
		Write(dataFolder, play);
	}

	/// A new data folder in which the game scene has run the commands once (closing the first launch's help),
	/// its saved game then changed as a test needs.
	public static string Saved(string commands, Action<PlayData> change) {
		var data = Start.NewDataAfter(commands);
		Change(data, change);
		return data;
	}
}
