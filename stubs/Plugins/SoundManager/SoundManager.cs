// Stand-in for the SoundManager audio plug-in: clip and SFX group registry, connections (playlists) per level name, volumes; the speaker reports what plays.
using System.Collections.Generic;
using UnityEngine;

public class SoundConnection {
	public string level;
	public List<AudioClip> soundsToPlay;

	public SoundConnection(string level, params AudioClip[] songsToPlay) {
		this.level = level;
		soundsToPlay = new List<AudioClip>(songsToPlay);
	}
}

public static class SoundManager {
	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	static readonly Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();
	static readonly List<SoundConnection> connections = new List<SoundConnection>();

	// Loads Resources/<path>/<clipname>; without an audio file there, a silent clip of that name stands in.
	public static AudioClip Load(string clipname, string path) {
		var clip = Resources.Load(path + "/" + clipname) as AudioClip;
		return clip ?? new AudioClip { name = clipname };
	}

	public static bool GroupNameIsValid(string groupName) {
		return groupName != null && groups.ContainsKey(groupName);
	}

	public static void CreateSFXGroup(string groupName) {
		groups[groupName] = new List<string>();
	}

	public static bool ClipNameIsValid(string clipName) {
		return clipName != null && clips.ContainsKey(clipName);
	}

	public static void SaveSFX(AudioClip clip, string groupName) {
		clips[clip.name] = clip;
		if (groupName == null) return;
		if (!groups.ContainsKey(groupName)) CreateSFXGroup(groupName);
		if (!groups[groupName].Contains(clip.name)) groups[groupName].Add(clip.name);
	}

	public static void PlaySFX(string clipName, bool looping) {
		if (!ClipNameIsValid(clipName)) {
			Debug.LogWarning("SoundManager: no SFX named " + clipName);
			return;
		}
		// In this stub the clip is only reported, while the real plug-in plays it as audio.
		EngineHost.Report("Sound", "sfx " + clipName + (looping ? " (loop)" : ""));
	}

	public static SoundConnection GetSoundConnectionForThisLevel(string levelName) {
		int index = SoundConnectionsContainsThisLevel(levelName);
		return index < 0 ? null : connections[index];
	}

	public static int SoundConnectionsContainsThisLevel(string levelName) {
		return connections.FindIndex(c => c.level == levelName);
	}

	public static void AddSoundConnection(SoundConnection connection) {
		RemoveSoundConnectionForLevel(connection.level);
		connections.Add(connection);
	}

	public static void RemoveSoundConnectionForLevel(string levelName) {
		connections.RemoveAll(c => c.level == levelName);
	}

	// Plays the level's playlist as background music (immediately or after a crossfade on the device).
	public static void PlayConnection(string levelName, bool immediately) {
		var connection = GetSoundConnectionForThisLevel(levelName);
		if (connection == null) {
			Debug.LogWarning("SoundManager: no sound connection for " + levelName);
			return;
		}
		// In this stub no music starts, only a report, while the real plug-in plays the playlist.
		EngineHost.Report("Sound", "play " + levelName);
	}

	public static void SetVolume(float value) {
		EngineHost.Report("Sound", "volume " + Mathf.Clamp01(value));
	}

	public static void SetVolumeMusic(float value) {
		EngineHost.Report("Sound", "music volume " + Mathf.Clamp01(value));
	}

	public static void SetVolumeSFX(float value) {
		EngineHost.Report("Sound", "sfx volume " + Mathf.Clamp01(value));
	}
}
