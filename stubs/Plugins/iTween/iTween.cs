// Stand-in for the iTween animation plug-in: MoveTo (path), ScaleTo and RotateAdd over engine time with easing, oncomplete by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// Only five ease types are listed here, while iTween itself offers many more, such as
	/// easeInQuad, spring and punch.
	/// </summary>
	public enum EaseType { linear, easeInOutQuad, easeOutQuart, easeOutExpo, easeOutBounce }
	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Scale, Rotate }

	Kind kind;
	Hashtable args;
	float time, elapsed;
	EaseType ease;
	LoopType loop;
	Vector3[] path;
	Vector3 fromScale, toScale, rotateBy;
	Quaternion fromRotation;

	public static Hashtable Hash(params object[] args) {
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		var tween = Launch(target, args, Kind.Move);
		// Only a "path" array is read here, and it must be present, whereas iTween's MoveTo also
		// accepts a single "position" target.
		var supplied = (Vector3[])tween.args["path"];
		var start = target.transform.position;
		// As iTween does, the move first runs from where the object is to the path's first point.
		bool prepend = supplied.Length == 0 || supplied[0] != start;
		tween.path = new Vector3[supplied.Length + (prepend ? 1 : 0)];
		if (prepend) tween.path[0] = start;
		supplied.CopyTo(tween.path, prepend ? 1 : 0);
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		var tween = Launch(target, args, Kind.Scale);
		tween.fromScale = target.transform.localScale;
		tween.toScale = (Vector3)tween.args["scale"];
	}

	public static void RotateAdd(GameObject target, Hashtable args) {
		var tween = Launch(target, args, Kind.Rotate);
		tween.fromRotation = target.transform.localRotation;
		tween.rotateBy = tween.args["amount"] is Vector3 ? (Vector3)tween.args["amount"]
			: new Vector3(Number(tween.args, "x", 0), Number(tween.args, "y", 0), Number(tween.args, "z", 0));
	}

	/// <summary>
	/// Only time, easetype and looptype are read from the arguments here, so iTween's delay, speed,
	/// islocal, onstart and onupdate have no effect in this stub.
	/// </summary>
	static iTween Launch(GameObject target, Hashtable args, Kind kind) {
		// A new tween of a kind replaces a running one of the same kind on that object.
		foreach (var old in target.GetComponents<iTween>()) {
			if (old.kind == kind) Destroy(old);
		}
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		tween.time = Number(tween.args, "time", 1f);
		tween.ease = Enum<EaseType>(tween.args["easetype"], EaseType.easeOutExpo);
		tween.loop = Enum<LoopType>(tween.args["looptype"], LoopType.none);
		return tween;
	}

	static float Number(Hashtable args, string key, float fallback) {
		return args[key] == null ? fallback : Convert.ToSingle(args[key]);
	}

	static T Enum<T>(object value, T fallback) where T : struct {
		if (value == null) return fallback;
		return value is T ? (T)value : (T)System.Enum.Parse(typeof(T), value.ToString(), true);
	}

	void Update() {
		elapsed += Time.deltaTime;
		float p = time <= 0 ? 1 : elapsed / time;
		bool done = false;
		if (p >= 1) {
			if (loop == LoopType.none) {
				p = 1;
				done = true;
			} else {
				int cycle = (int)p;
				p -= cycle;
				if (loop == LoopType.pingPong && cycle % 2 == 1) p = 1 - p;
			}
		}
		Apply(Ease(ease, p));
		if (!done) return;
		Destroy(this);
		var method = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(method)) return;
		var receiver = args["oncompletetarget"] as GameObject ?? gameObject;
		var param = args["oncompleteparams"];
		if (param != null) receiver.SendMessage(method, param);
		else receiver.SendMessage(method);
	}

	void Apply(float t) {
		switch (kind) {
			case Kind.Move: transform.position = PathPoint(path, t); break;
			case Kind.Scale: transform.localScale = fromScale + (toScale - fromScale) * t; break;
			case Kind.Rotate: transform.localRotation = fromRotation * Quaternion.Euler(rotateBy * t); break;
		}
	}

	// Catmull-Rom spline through every point, an equal share of t per segment.
	static Vector3 PathPoint(Vector3[] pts, float t) {
		int n = pts.Length;
		if (n == 1) return pts[0];
		int segments = n - 1;
		float s = Mathf.Clamp01(t) * segments;
		int i = Mathf.Min((int)s, segments - 1);
		float u = s - i;
		Vector3 p1 = pts[i], p2 = pts[i + 1];
		Vector3 p0 = i > 0 ? pts[i - 1] : p1 + (p1 - p2);
		Vector3 p3 = i + 2 < n ? pts[i + 2] : p2 + (p2 - p1);
		return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
			+ (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}

	static float Ease(EaseType type, float t) {
		switch (type) {
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
			case EaseType.easeOutQuart: return 1f - (1f - t) * (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutBounce:
				const float n = 7.5625f, d = 2.75f;
				if (t < 1f / d) return n * t * t;
				if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
				if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
				t -= 2.625f / d;
				return n * t * t + 0.984375f;
			default: return t;
		}
	}
}
