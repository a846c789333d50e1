// Stand-in for the InputTouches gesture plug-in: drag, pinch, swipe and touch/mouse down/up detected from Input each frame, UI hit tests, the charge mode setting.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragInfo {
	public Vector2 delta;
	public DragInfo(Vector2 delta) { this.delta = delta; }
}

public class PinchInfo {
	public float magnitude;	// change of the distance between the two fingers; positive when they spread
	public PinchInfo(float magnitude) { this.magnitude = magnitude; }
}

public class SwipeInfo {
	public Vector2 startPoint;
	public Vector2 endPoint;
	public SwipeInfo(Vector2 startPoint, Vector2 endPoint) { this.startPoint = startPoint; this.endPoint = endPoint; }
}

public enum _ChargeMode { None, Normal, Strong, Wipe }

public static class TapDetector {
	static _ChargeMode chargeMode = _ChargeMode.None;
	public static _ChargeMode GetChargeMode() { return chargeMode; }
	public static void SetChargeMode(_ChargeMode mode) { chargeMode = mode; }
}

public static class IT_Utility {
	static List<RaycastResult> RaycastUI(Vector2 pos) {
		var results = new List<RaycastResult>();
		var eventSystem = EventSystem.current;
		if (eventSystem != null) eventSystem.RaycastAll(new PointerEventData(eventSystem) { position = pos }, results);
		return results;
	}

	public static bool IsCursorOnUI(Vector2 pos) {
		return RaycastUI(pos).Count > 0;
	}

	public static GameObject GetHoveredUIElement(Vector2 pos) {
		var results = RaycastUI(pos);
		return results.Count > 0 ? results[0].gameObject : null;
	}
}

public static class IT_Gesture {
	public static event Action<DragInfo> onDraggingE;
	public static event Action<PinchInfo> onPinchE;
	public static event Action<Touch> onTouchDownE;
	public static event Action<Touch> onTouchUpE;
	public static event Action<Vector2> onMouse1DownE;
	public static event Action<Vector2> onMouse1UpE;
	public static event Action<SwipeInfo> onSwipeStartE;
	public static event Action<SwipeInfo> onSwipeEndE;

	// A swipe: a press that moves SwipeMinDistance pixels within SwipeStartTime seconds; it ends on release
	// or once the press lasts SwipeMaxDuration.
	const float SwipeMinDistance = 15f, SwipeStartTime = 0.5f, SwipeMaxDuration = 1f;

	static readonly Dictionary<int, Vector2> lastTouch = new Dictionary<int, Vector2>();
	static Vector2 lastMouse, pressStart, pressLast;
	static float pressTime;
	static bool pressing, swiping, swipeOver;

	static IT_Gesture() {
		EngineHost.FrameStarted += Detect;
	}

	public static float GetDPIFactor() {
		return 1f;
	}

	static void Detect() {
		var touches = Input.touches;
		if (touches.Length > 0 || lastTouch.Count > 0) DetectTouches(touches);
		else DetectMouse();
	}

	static void DetectTouches(Touch[] touches) {
		var live = new List<Touch>();
		var deltas = new List<Vector2>();
		foreach (var t in touches) {
			Vector2 last;
			Vector2 delta = lastTouch.TryGetValue(t.fingerId, out last) ? t.position - last : Vector2.zero;
			if (t.phase == TouchPhase.Began) onTouchDownE?.Invoke(t);
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
				lastTouch.Remove(t.fingerId);
				onTouchUpE?.Invoke(t);
			} else {
				lastTouch[t.fingerId] = t.position;
				live.Add(t);
				deltas.Add(delta);
			}
		}
		// Fingers that vanished without an Ended phase are lifted.
		var seen = new HashSet<int>();
		foreach (var t in touches) seen.Add(t.fingerId);
		foreach (var id in new List<int>(lastTouch.Keys)) if (!seen.Contains(id)) lastTouch.Remove(id);

		if (live.Count == 1) {
			if (deltas[0] != Vector2.zero) onDraggingE?.Invoke(new DragInfo(deltas[0]));
			Pointer(live[0].position, true);
		} else {
			Pointer(touches.Length > 0 ? touches[0].position : pressLast, false);
			if (live.Count == 2 && (deltas[0] != Vector2.zero || deltas[1] != Vector2.zero)) {
				float now = Vector2.Distance(live[0].position, live[1].position);
				float before = Vector2.Distance(live[0].position - deltas[0], live[1].position - deltas[1]);
				if (now != before) onPinchE?.Invoke(new PinchInfo(now - before));
			}
		}
	}

	static void DetectMouse() {
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0)) onMouse1DownE?.Invoke(pos);
		else if (Input.GetMouseButton(0) && pos != lastMouse) onDraggingE?.Invoke(new DragInfo(pos - lastMouse));
		Pointer(pos, Input.GetMouseButton(0));
		if (Input.GetMouseButtonUp(0)) onMouse1UpE?.Invoke(pos);
		lastMouse = pos;
	}

	// Follows the one pressing pointer (mouse or single finger) for swipes.
	static void Pointer(Vector2 pos, bool down) {
		if (down && !pressing) {
			pressing = true;
			swipeOver = false;
			pressStart = pos;
			pressTime = Time.time;
		}
		if (pressing) {
			float held = Time.time - pressTime;
			if (down && !swiping && !swipeOver && held <= SwipeStartTime && Vector2.Distance(pos, pressStart) >= SwipeMinDistance) {
				swiping = true;
				onSwipeStartE?.Invoke(new SwipeInfo(pressStart, pos));
			}
			if (swiping && (!down || held > SwipeMaxDuration)) {
				swiping = false;
				swipeOver = true;
				onSwipeEndE?.Invoke(new SwipeInfo(pressStart, pos));
			}
			pressLast = pos;
		}
		if (!down) pressing = false;
	}
}
