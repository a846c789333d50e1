// Stand-in for Unity's RectTransform, Canvas, CanvasGroup, RectTransformUtility, Font and TextAnchor: UI layout rects on an overlay canvas (world units = screen pixels).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	// The layout values are the truth; localPosition follows them, and a localPosition set from outside
	// (tweens, SetParent keeping world position) is taken back into anchoredPosition on the next Sync.
	public class RectTransform : Transform {
		public enum Axis { Horizontal, Vertical }

		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f), m_AnchoredPosition;
		Vector3 m_Synced;

		RectTransform ParentRect { get { return parent as RectTransform; } }

		// Where this pivot sits in the parent's local space when anchoredPosition is zero.
		Vector2 AnchorReference() {
			var p = ParentRect;
			if (p == null) return Vector2.zero;
			Rect r = p.rect;
			Vector2 a = r.min + Vector2.Scale(m_AnchorMin, r.size), b = r.min + Vector2.Scale(m_AnchorMax, r.size);
			return a + Vector2.Scale(b - a, m_Pivot);
		}

		Canvas DrivingCanvas() {
			var c = GetComponent<Canvas>();
			return c != null && c.renderMode != RenderMode.WorldSpace && c.isRootCanvas ? c : null;
		}

		internal void Sync() {
			var canvas = DrivingCanvas();
			if (canvas != null) {
				float s = canvas.scaleFactor;
				m_AnchorMin = m_AnchorMax = Vector2.zero;
				m_Pivot = new Vector2(0.5f, 0.5f);
				m_SizeDelta = new Vector2(Screen.width / s, Screen.height / s);
				localScale = new Vector3(s, s, s);
				position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			}
			Vector3 lp = localPosition;
			if (!lp.Equals(m_Synced)) m_AnchoredPosition = (Vector2)lp - AnchorReference();
			Vector2 want = AnchorReference() + m_AnchoredPosition;
			if (want.x != lp.x || want.y != lp.y) localPosition = new Vector3(want.x, want.y, lp.z);
			m_Synced = localPosition;
		}
		// Brings every RectTransform from the root down to this one up to date.
		internal void SyncChain() {
			var chain = new List<RectTransform>();
			for (Transform t = this; t != null; t = t.parent) if (t is RectTransform rt) chain.Add(rt);
			for (int i = chain.Count - 1; i >= 0; i--) chain[i].Sync();
		}
		internal static void SyncTree(Transform t) {
			if (t is RectTransform rt) rt.Sync();
			for (int i = 0; i < t.childCount; i++) SyncTree(t.GetChild(i));
		}
		// Changes a layout value, keeping children placed by their own anchors.
		void Change(System.Action change) {
			SyncChain();
			for (int i = 0; i < childCount; i++) SyncTree(GetChild(i));
			change();
			SyncTree(this);
		}

		public Vector2 anchorMin { get { return m_AnchorMin; } set { Change(() => m_AnchorMin = value); } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { Change(() => m_AnchorMax = value); } }
		public Vector2 pivot { get { return m_Pivot; } set { Change(() => m_Pivot = value); } }
		public Vector2 sizeDelta { get { SyncChain(); return m_SizeDelta; } set { Change(() => m_SizeDelta = value); } }
		public Vector2 anchoredPosition { get { SyncChain(); return m_AnchoredPosition; } set { Change(() => m_AnchoredPosition = value); } }
		public Vector3 anchoredPosition3D {
			get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set { anchoredPosition = value; var lp = localPosition; lp.z = value.z; localPosition = lp; m_Synced = lp; }
		}
		public Vector2 offsetMin {
			get { return anchoredPosition - Vector2.Scale(sizeDelta, m_Pivot); }
			set { Vector2 d = value - offsetMin; Change(() => { m_SizeDelta -= d; m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot); }); }
		}
		public Vector2 offsetMax {
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - m_Pivot); }
			set { Vector2 d = value - offsetMax; Change(() => { m_SizeDelta += d; m_AnchoredPosition += Vector2.Scale(d, m_Pivot); }); }
		}

		// Local rect relative to the pivot: the parent's rect spanned by the anchors, plus sizeDelta.
		public Rect rect {
			get {
				if (DrivingCanvas() != null) Sync();
				var p = ParentRect;
				Vector2 parentSize = p == null ? Vector2.zero : p.rect.size;
				Vector2 size = Vector2.Scale(parentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size) {
			var p = ParentRect;
			float parentSize = p == null ? 0f : p.rect.size[(int)axis];
			Vector2 sd = m_SizeDelta;
			sd[(int)axis] = size - parentSize * (m_AnchorMax[(int)axis] - m_AnchorMin[(int)axis]);
			sizeDelta = sd;
		}

		/// <summary>
		/// This stub keeps GetLocalCorners private, whereas Unity's RectTransform exposes it
		/// publicly.
		/// </summary>
		void GetLocalCorners(Vector3[] corners) {
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin);
			corners[1] = new Vector3(r.xMin, r.yMax);
			corners[2] = new Vector3(r.xMax, r.yMax);
			corners[3] = new Vector3(r.xMax, r.yMin);
		}
		public void GetWorldCorners(Vector3[] corners) {
			SyncChain();
			GetLocalCorners(corners);
			for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
		}

		// Screen-space rect: overlay and camera canvases map world units to pixels; a world-space canvas goes through its camera.
		public Rect ScreenRect {
			get {
				var corners = new Vector3[4];
				GetWorldCorners(corners);
				var root = RootCanvas(this);
				Camera cam = root == null || root.renderMode != RenderMode.WorldSpace ? null : root.worldCamera != null ? root.worldCamera : Camera.main;
				Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
				foreach (var c in corners) {
					Vector2 p = cam != null ? (Vector2)cam.WorldToScreenPoint(c) : (Vector2)c;
					min = Vector2.Min(min, p);
					max = Vector2.Max(max, p);
				}
				return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
			}
		}

		internal static Canvas RootCanvas(Transform t) {
			Canvas root = null;
			for (; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; }
			return root;
		}

		// This rect's bounding box in another RectTransform's local space.
		internal Rect RectIn(RectTransform space) {
			var corners = new Vector3[4];
			GetWorldCorners(corners);
			space.SyncChain();
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
			foreach (var c in corners) {
				Vector2 p = space.InverseTransformPoint(c);
				min = Vector2.Min(min, p);
				max = Vector2.Max(max, p);
			}
			return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
		}
	}

	public static class RectTransformUtility {
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
			localPoint = Vector2.zero;
			rect.SyncChain();
			var root = RectTransform.RootCanvas(rect);
			// This stub uses cam only when the root canvas is world-space. Unity uses any camera
			// that is passed in, so on a screen-space camera canvas Unity projects through that
			// camera, while this stub maps screen pixels straight to world units.
			if (cam == null || root == null || root.renderMode != RenderMode.WorldSpace) {
				localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
				return true;
			}
			// World-space canvas: intersect the camera ray with the rect's plane.
			Ray ray = cam.ScreenPointToRay(screenPoint);
			Vector3 normal = rect.forward;
			float denom = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(denom) < 1e-6f) return false;
			float t = Vector3.Dot(rect.position - ray.origin, normal) / denom;
			if (t < 0f) return false;
			localPoint = rect.InverseTransformPoint(ray.GetPoint(t));
			return true;
		}
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) {
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour {
		[SerializeField] RenderMode m_RenderMode;
		[SerializeField] Camera m_Camera;
		[SerializeField] int m_SortingOrder;
		[SerializeField] float m_ScaleFactor = 1f;

		// Once per frame, before any Update: rects catch up and UI drags are dispatched.
		static Canvas() {
			EngineHost.FrameStarted += () => {
				foreach (var root in EngineHost.SceneRoots()) RectTransform.SyncTree(root.transform);
				EventSystem.ProcessDrag();
			};
		}

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value > 0f ? value : 1f; } }
		public bool isRootCanvas { get { return rootCanvas == this; } }
		public Canvas rootCanvas { get { return RectTransform.RootCanvas(transform); } }
	}

	public sealed class CanvasGroup : Behaviour {
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

		// Whether every enabled group from go up (until one ignores its parents) allows it.
		internal static bool Allows(GameObject go, System.Func<CanvasGroup, bool> test) {
			for (var t = go.transform; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>()) {
					if (!g.enabled) continue;
					if (!test(g)) return false;
					if (g.ignoreParentGroups) return true;
				}
			return true;
		}
	}

	public class Font : Object {
		public Font() { }
		public Font(string name) { this.name = name; }
	}
}
