// Stand-in for Unity's Application, Time, Screen and Debug: scene loading, paths, clock, screen size and the log.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }

	public static class Application {
		public static void LoadLevel(string name) {
			if (Engine.inFrame) Engine.pendingScene = name; else Engine.LoadScene(name);
		}
		public static AsyncOperation LoadLevelAsync(string name) {
			var op = new AsyncOperation { scene = name, startFrame = Time.frameCount };
			Engine.loads.Add(op);
			return op;
		}
		public static string loadedLevelName { get { return Engine.sceneName; } }
		public static string persistentDataPath { get { return EngineHost.DataFolder; } }
		public static string temporaryCachePath { get { return Directory.CreateDirectory(Path.Combine(EngineHost.DataFolder, "cache")).FullName; } }
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		/// <summary>
		/// This always gives false, even when platform reports one of the editor values, whereas
		/// Unity returns true inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static void OpenURL(string url) { EngineHost.Report("Application", "OpenURL " + url); }
		public static void Quit() { EngineHost.Report("Application", "Quit"); EngineHost.quit = true; }
	}

	public static class Time {
		static readonly Stopwatch clock = Stopwatch.StartNew();
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 750 by 1334 unless the host sets other values, while Unity reports the size of
		/// the real display.
		/// </summary>
		public static int width { get; internal set; } = 750;
		public static int height { get; internal set; } = 1334;
	}

	public static class Debug {
		static void Write(string prefix, object message) { EngineHost.Output?.Invoke(prefix + (message == null ? "Null" : message.ToString())); }
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Engine.LogException(exception); }
	}
}
