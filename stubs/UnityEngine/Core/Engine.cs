// Stand-in for Unity's player loop: object registry, lifecycle messages, destruction, cloning, scene loading, the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	internal static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static readonly Queue<Action> posted = new Queue<Action>();
		internal static string sceneName = "", pendingScene;
		internal static int suspend;
		internal static bool inFrame;
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived method of that name and parameter count (private included) declared by a script class.
		internal static MethodInfo FindMethod(Type type, string name, int argc) {
			var key = (type, name, argc);
			if (methodCache.TryGetValue(key, out var found)) return found;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc);
			return methodCache[key] = found;
		}
		internal static object Invoke(MethodInfo m, object target, object[] args) {
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			catch (Exception e) { LogException(e); }
			return null;
		}
		internal static object Call(Object target, string name, params object[] args) {
			var m = FindMethod(target.GetType(), name, args.Length);
			return m == null ? null : Invoke(m, target, args);
		}
		internal static void LogException(Exception e) { EngineHost.Output?.Invoke("Exception: " + e); }
		internal static void Guard(Action a) { try { a(); } catch (Exception e) { LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); } }

		// SendMessage: calls the named method (with the value, or without a parameter) on one script; true when it exists.
		internal static bool Send(MonoBehaviour mb, string name, object value) {
			var m = FindMethod(mb.GetType(), name, value != null ? 1 : 0) ?? FindMethod(mb.GetType(), name, value != null ? 0 : 1);
			if (m == null) return false;
			var ps = m.GetParameters();
			var args = new object[ps.Length];
			try {
				if (ps.Length == 1) {
					var pt = ps[0].ParameterType;
					args[0] = value == null ? (pt.IsValueType ? Activator.CreateInstance(pt) : null)
						: pt.IsInstanceOfType(value) ? value : Convert.ChangeType(value, pt);
				}
			} catch (Exception e) { LogException(e); return true; }
			Invoke(m, mb, args);
			return true;
		}

		// Brings every component under go in line with its activation: Awake once, OnEnable/OnDisable on change.
		internal static void Refresh(GameObject go) {
			if (suspend > 0 || go == null || !go.InScene) return;
			foreach (var c in go.components.ToArray()) RefreshComponent(c);
			foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}
		internal static void RefreshComponent(Component c) {
			if (suspend > 0 || c.destroyed || c.gameObject == null || !c.gameObject.InScene) return;
			bool act = c.gameObject.activeInHierarchy;
			if (act && !c.awoken) {
				c.awoken = true;
				if (c is MonoBehaviour) Call(c, "Awake");
			}
			if (c is Behaviour b && !c.destroyed) {
				bool want = b.enabled && c.gameObject.activeInHierarchy && c.awoken;
				if (want != b.enabledCalled) {
					b.enabledCalled = want;
					if (c is MonoBehaviour) Call(c, want ? "OnEnable" : "OnDisable");
				}
				if (c is MonoBehaviour mb && !c.gameObject.activeInHierarchy) Coroutines.Stop(mb, x => true);
			}
		}

		internal static void DestroyNow(Object o) {
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject go) {
				if (go.dying) return;
				var all = go.SelfAndDescendants(true).ToList();
				foreach (var g in all) g.dying = true;
				foreach (var g in all) foreach (var c in g.components.ToArray()) Disable(c);
				foreach (var g in all) foreach (var c in g.components.ToArray()) if (c.awoken && c is MonoBehaviour && !c.destroyed) Call(c, "OnDestroy");
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				foreach (var g in all) {
					foreach (var c in g.components) Remove(c);
					g.destroyed = true;
					objects.Remove(g);
				}
			} else if (o is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (o is Component c) {
				Disable(c);
				if (c.awoken && c is MonoBehaviour && !c.destroyed) Call(c, "OnDestroy");
				Remove(c);
				c.gameObject.components.Remove(c);
			} else o.destroyed = true;
		}
		static void Disable(Component c) {
			if (c is Behaviour b && b.enabledCalled && !c.destroyed) {
				b.enabledCalled = false;
				if (c is MonoBehaviour) Call(c, "OnDisable");
			}
		}
		static void Remove(Component c) {
			c.destroyed = true;
			if (c is MonoBehaviour mb) { behaviours.Remove(mb); Coroutines.Stop(mb, x => true); }
		}

		// Instantiate: a fresh hierarchy, serialized fields copied with references into the original remapped.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return Serializer.CloneAsset(original);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			suspend++;
			try {
				clone = CloneTree(source, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component) Serializer.CopyFields(pair.Key, pair.Value, map, 0);
				clone.name = source.name + "(Clone)";
				if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
			} finally { suspend--; }
			if (suspend == 0) Refresh(clone);
			return (Object)map[original];
		}
		static GameObject CloneTree(GameObject source, Dictionary<object, object> map) {
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
			map[source] = go;
			foreach (var c in source.components.ToArray()) {
				if (c.destroyed) continue;
				Component copy;
				if (c is Transform t) {
					copy = t.GetType() == typeof(Transform) ? go.transform : go.AddComponent(t.GetType());
					copy.transform.localPosition = t.localPosition;
					copy.transform.localRotation = t.localRotation;
					copy.transform.localScale = t.localScale;
				} else {
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(copy);
				}
				map[c] = copy;
			}
			foreach (var child in source.transform.children.ToArray())
				CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		internal static IEnumerable<GameObject> Roots() {
			return objects.Where(g => !g.destroyed && g.transform.parentTransform == null && !g.prefabRoot).ToList();
		}

		internal static void LoadScene(string name) {
			if (!scenes.TryGetValue(name, out var build)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var go in Roots()) if (!go.dontDestroy) DestroyNow(go);
			sceneName = name;
			suspend++;
			try { Guard(build); } finally { suspend--; }
			if (suspend == 0) foreach (var go in Roots()) Refresh(go);
		}

		internal static void Frame(float deltaTime) {
			inFrame = true;
			try {
				Time.Advance(deltaTime);
				// Progress jumps to 0.9 one frame after the request rather than growing as Unity's
				// loading does, though 0.9 is also where Unity holds while allowSceneActivation is
				// false.
				foreach (var op in loads) if (Time.frameCount > op.startFrame) op.progress = Mathf.Max(op.progress, 0.9f);
				Action[] actions;
				lock (posted) { actions = posted.ToArray(); posted.Clear(); }
				foreach (var a in actions) Guard(a);
				if (EngineHost.frameStarted != null)
					foreach (Action handler in EngineHost.frameStarted.GetInvocationList()) Guard(handler);
				foreach (var go in Roots()) Refresh(go);
				var snapshot = behaviours.ToArray();
				foreach (var mb in snapshot)
					if (!mb.destroyed && !mb.started && mb.enabledCalled) {
						mb.started = true;
						if (Call(mb, "Start") is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
					}
				// FixedUpdate is never sent by this loop, while Unity calls it at a fixed time
				// step before Update.
				Broadcast(snapshot, "Update");
				Coroutines.Run(false);
				Broadcast(snapshot, "LateUpdate");
				// OnGUI runs once per frame here, while Unity calls it at least twice, for layout
				// and repaint, and again for each input event.
				Broadcast(behaviours.ToArray(), "OnGUI");
				GUI.EndFrame();
				// Trigger messages are raised here, after OnGUI, while in Unity they come from the
				// physics step that runs before Update.
				Physics.CheckTriggers();
				Coroutines.Run(true);
				foreach (var pair in pendingDestroy.ToArray())
					if (pair.Value <= Time.time) { pendingDestroy.Remove(pair); DestroyNow(pair.Key); }
				if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
				foreach (var op in loads.ToArray())
					if (op.progress >= 0.9f && op.allowSceneActivation) {
						loads.Remove(op);
						LoadScene(op.scene);
						op.progress = 1f;
						op.isDone = true;
					}
			} finally {
				Input.EndFrame();
				inFrame = false;
			}
		}
		static void Broadcast(MonoBehaviour[] list, string message) {
			foreach (var mb in list)
				if (!mb.destroyed && mb.started && mb.enabledCalled) Call(mb, message);
		}
	}
}
