// The start: plays the game on the engine stand-in in real time, runs commands read from standard input, draws a text screen.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program {
	static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastFrame;

	static void Main(string[] args) {
		var scene = "Title";
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--data") EngineHost.DataFolder = args[i + 1];
			else if (args[i] == "--scene") scene = args[i + 1];
			else if (args[i] == "--screen") {
				var size = args[i + 1].Split('x');
				EngineHost.SetScreen(int.Parse(size[0]), int.Parse(size[1]));
			}
		}
		InGameScene.Register();
		TitleScene.Register();
		SampleScenes.Register();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.Add("quit");
		}) { IsBackground = true }.Start();
		EngineHost.LoadScene(scene);
		Step();
		while (true) {
			string command;
			if (!commands.TryTake(out command)) {
				Step();
				continue;
			}
			var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			EngineHost.Output("> " + string.Join(" ", words));
			if (words[0] == "quit") break;
			try {
				Run(words);
			} catch (NotFound e) {
				EngineHost.Output("Error: " + e.Message);
			} catch (Exception e) {
				EngineHost.Output("Exception: " + e);
			}
		}
		Environment.Exit(0);
	}

	/// One frame, paced to about 30 a second; deltaTime is the wall-clock time since the previous frame.
	static void Step() {
		var wait = lastFrame + 1.0 / 30 - clock.Elapsed.TotalSeconds;
		if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
		var now = clock.Elapsed.TotalSeconds;
		var delta = lastFrame == 0 ? 1.0 / 30 : Math.Min(now - lastFrame, 1.0 / 3);
		lastFrame = now;
		EngineHost.Frame((float)delta);
		if (EngineHost.QuitRequested) Environment.Exit(0);
	}

	static void Run(string[] words) {
		var name = string.Join(" ", words.Skip(1));
		switch (words[0]) {
		case "wait":
			var end = clock.Elapsed.TotalSeconds + Number(words[1]);
			while (clock.Elapsed.TotalSeconds < end) Step();
			break;
		case "click": Click(name); break;
		case "press": Press(name, true); break;
		case "release": Press(name, false); break;
		case "tap":
			float x, y;
			var point = words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ? new Vector2(x, y) : ScreenPoint(Find(name, true));
			Gesture(point, point, 0);
			break;
		case "drag":
			Gesture(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])), 10);
			break;
		case "key":
			var key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
			EngineHost.SetKey(key, true);
			Step();
			EngineHost.SetKey(key, false);
			break;
		case "pause": EngineHost.SendApplicationPause(true); Step(); break;
		case "resume": EngineHost.SendApplicationPause(false); Step(); break;
		case "focus": EngineHost.SendApplicationFocus(true); Step(); break;
		case "scene": EngineHost.LoadScene(name); Step(); break;
		case "scroll": EngineHost.SetScrollWheel(Number(words[1])); Step(); break;
		case "show": Show(); break;
		case "inspect": Inspect(Find(name, true)); break;
		default: EngineHost.Output("Unknown command: " + words[0]); break;
		}
	}

	static float Number(string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// Touch (finger 0) and mouse button 0 down at from, moved to `to` over `moves` frames, released there.
	static void Gesture(Vector2 from, Vector2 to, int moves) {
		Touching(from, TouchPhase.Began, Vector2.zero, true);
		for (int i = 1; i <= moves; i++) {
			var previous = Vector2.Lerp(from, to, (i - 1) / (float)moves);
			var point = Vector2.Lerp(from, to, i / (float)moves);
			Touching(point, TouchPhase.Moved, point - previous, true);
		}
		Touching(to, TouchPhase.Ended, Vector2.zero, false);
		EngineHost.SetTouches();
	}

	static void Touching(Vector2 point, TouchPhase phase, Vector2 delta, bool down) {
		EngineHost.SetTouches(new Touch { fingerId = 0, position = point, deltaPosition = delta, phase = phase, tapCount = 1 });
		EngineHost.SetMouse(point, down);
		Step();
	}

	/// The first active object of that name (a clone also answers to its prefab's name), depth-first over the scene.
	static GameObject Find(string name, bool required) {
		// A name with slashes is a path ("Parent/Child(Clone)"), as GameObject.Find reads it.
		var go = name.Contains('/') ? GameObject.Find(name) : EngineHost.SceneRoots().Select(root => Find(root.transform, name)).FirstOrDefault(found => found != null);
		if (go == null && required) throw new NotFound("no active object named " + name);
		return go;
	}

	class NotFound : Exception {
		public NotFound(string message) : base(message) { }
	}

	static GameObject Find(Transform t, string name) {
		if (!t.gameObject.activeSelf) return null;
		if (t.name == name || t.name == name + "(Clone)") return t.gameObject;
		foreach (Transform child in t) {
			var found = Find(child, name);
			if (found != null) return found;
		}
		return null;
	}

	static Camera CurrentCamera() {
		var main = Camera.main;
		return main != null ? main : Camera.allCameras.OrderByDescending(c => c.depth).FirstOrDefault();
	}

	/// Where the object shows on screen: a UI object's rect centre, else its position through the current camera.
	static Vector2 ScreenPoint(GameObject go) {
		var rect = go.GetComponent<RectTransform>();
		return rect != null ? rect.ScreenRect.center : (Vector2)CurrentCamera().WorldToScreenPoint(go.transform.position);
	}

	static PointerEventData Pointer(GameObject go) {
		var point = ScreenPoint(go);
		return new PointerEventData(EventSystem.current) { position = point, pressPosition = point, pointerPress = go, eligibleForClick = true, clickCount = 1 };
	}

	/// Pointer down, up and click, as a tap on the object sends them (a Button acts if interactable, EventTrigger entries run);
	/// each goes to the nearest object up the hierarchy that handles it. Nothing handles them: a GUI button of that label.
	static void Click(string name) {
		var go = Find(name, false);
		if (go == null || !(Send(go, ExecuteEvents.pointerDownHandler) | Send(go, ExecuteEvents.pointerUpHandler) | Send(go, ExecuteEvents.pointerClickHandler)))
			EngineHost.ClickGUI(name);
		Step();
	}

	/// Pointer down or up on the object, with mouse button 0 held or released at its screen point.
	static void Press(string name, bool down) {
		var go = Find(name, down);
		if (go != null && down) Send(go, ExecuteEvents.pointerDownHandler);
		if (go != null && !down) Send(go, ExecuteEvents.pointerUpHandler);
		EngineHost.SetMouse(go != null ? (Vector3)ScreenPoint(go) : Input.mousePosition, down);
		Step();
	}

	static bool Send<T>(GameObject go, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler {
		return ExecuteEvents.ExecuteHierarchy(go, Pointer(go), handler) != null;
	}

	/// What the inspector shows of an object: its transform and layer, then the state its renderers (every material), particles, cameras and texts hold, then its children's names.
	static void Inspect(GameObject go) {
		var t = go.transform;
		EngineHost.Output(go.name + ": position " + t.position + " rotation " + t.eulerAngles + " scale " + t.localScale + " layer " + go.layer);
		foreach (var c in go.GetComponents<Component>()) {
			var line = "  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "");
			if (c is Renderer r && r.sharedMaterial != null) {
				var offset = r.sharedMaterial.GetTextureOffset("_MainTex");
				line += string.Format(CultureInfo.InvariantCulture, " material {0} offset ({1:0.###}, {2:0.###})", r.sharedMaterial.name, offset.x, offset.y);
				foreach (var m in r.sharedMaterials.Skip(1)) line += string.Format(CultureInfo.InvariantCulture, " + {0} alpha {1:0.##}", m.name, m.color.a);
			}
			if (c is ParticleSystem p) line += string.Format(CultureInfo.InvariantCulture, " startSize {0:0.###} startSpeed {1:0.###} gravityModifier {2:0.###} startLifetime {3:0.###}", p.startSize, p.startSpeed, p.gravityModifier, p.startLifetime);
			if (c is Text text) line += " font " + (text.font != null ? text.font.name : "none");
			EngineHost.Output(line);
		}
		if (t.childCount > 0) EngineHost.Output("  children: " + string.Join(", ", t.Cast<Transform>().Select(child => child.name)));
	}

	static void Show() {
		EngineHost.Output("scene: " + Application.loadedLevelName);
		var camera = CurrentCamera();
		EngineHost.Output("camera: " + (camera != null ? camera.name : "none"));
		if (camera != null) EngineHost.Output("view: position " + camera.transform.position + " rotation " + camera.transform.eulerAngles);
		var labels = EngineHost.GUIButtons().ToList();
		if (labels.Count > 0) EngineHost.Output("gui: " + string.Join(" ", labels.Select(label => "[" + label + "]")));
		foreach (var root in EngineHost.SceneRoots()) Tree(root.transform, -1);
	}

	/// Prints active objects under enabled canvases, two spaces per level below the canvas.
	static void Tree(Transform t, int depth) {
		if (!t.gameObject.activeSelf) return;
		var canvas = t.GetComponent<Canvas>();
		if (canvas != null) {
			if (!canvas.enabled) return;
			if (depth < 0) depth = 0;
		}
		if (depth >= 0) {
			var line = new string(' ', 2 * depth) + t.name;
			var text = t.GetComponent<Text>();
			if (text != null && text.enabled) line += " \"" + (text.text ?? "").Replace("\n", "\\n") + "\"";
			var image = t.GetComponent<Image>();
			if (image != null && image.sprite != null && !string.IsNullOrEmpty(image.sprite.name)) line += " <" + image.sprite.name + ">";
			if (image != null && !image.enabled) line += " [hidden]";
			var button = t.GetComponent<Button>();
			if (button != null) line += button.IsInteractable() ? " [button]" : " [button, not interactable]";
			EngineHost.Output(line);
		}
		foreach (Transform child in t) Tree(child, depth < 0 ? -1 : depth + 1);
	}
}
