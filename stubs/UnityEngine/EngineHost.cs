// Stand-in for the Unity player itself: how the host program drives scenes, input, frames and output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class EngineHost {
		static string dataFolder;
		internal static Action frameStarted;
		internal static bool quit;

		public static string DataFolder {
			get {
				if (dataFolder == null) DataFolder = Path.Combine(Path.GetTempPath(), "engine-data-" + Environment.ProcessId);
				return dataFolder;
			}
			set {
				dataFolder = Path.GetFullPath(value);
				Directory.CreateDirectory(dataFolder);
				PlayerPrefs.Reload();
			}
		}
		public static Action<string> Output = Console.WriteLine;
		public static void Report(string source, string message) { Output?.Invoke("[" + source + "] " + message); }

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }
		public static GameObject CreatePrefab(string name) { return new GameObject(name) { prefabRoot = true }; }
		public static void RegisterResource(string path, Object asset) { Resources.registered[path] = asset; }
		public static void LoadScene(string name) { Application.LoadLevel(name); }

		public static void SetMouse(Vector3 position, bool button0) { Input.mouse = position; Input.held = button0; }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }
		public static void SetKey(KeyCode key, bool down) { if (down) Input.keys.Add(key); else Input.keys.Remove(key); }
		public static void SetScrollWheel(float value) { Input.scroll = value; }
		public static void ClickGUI(string label) { GUI.clicks.Add(label); }
		public static IEnumerable<string> GUIButtons() { return GUI.lastDrawn; }
		public static void SendApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }
		public static void SendApplicationFocus(bool focus) { SendToAll("OnApplicationFocus", focus); }
		static void SendToAll(string message, bool value) {
			foreach (var mb in Engine.behaviours.ToArray())
				if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Engine.Call(mb, message, value);
		}

		public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }
		public static event Action FrameStarted { add { frameStarted += value; } remove { frameStarted -= value; } }
		public static void Post(Action action) { lock (Engine.posted) Engine.posted.Enqueue(action); }
		public static bool QuitRequested { get { return quit; } }
		public static IEnumerable<GameObject> SceneRoots() { return Engine.Roots(); }
	}
}
