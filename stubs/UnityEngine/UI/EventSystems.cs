// Stand-in for Unity's UnityEngine.EventSystems: event data, handler interfaces, UIBehaviour, EventTrigger, ExecuteEvents and an EventSystem whose UI hit test walks the Graphics.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems {
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

	public abstract class UIBehaviour : MonoBehaviour {
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { currentEventSystem = eventSystem; }
		public EventSystem currentEventSystem { get; private set; }
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData {
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public int pointerId { get; set; } = -1;
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool eligibleForClick { get; set; }
		public int clickCount { get; set; }
		public bool dragging { get; set; }
		/// <summary>
		/// Always null here; in Unity it is the event camera of the press raycast's module, null
		/// only for a Screen Space - Overlay canvas.
		/// </summary>
		public Camera pressEventCamera { get { return null; } }
	}

	public struct RaycastResult {
		public GameObject gameObject;
		public BaseRaycaster module;
		public float distance;
		public int index, depth, sortingLayer, sortingOrder;
		public Vector3 worldPosition, worldNormal;
		public Vector2 screenPosition;
		public bool isValid { get { return gameObject != null; } }
		public void Clear() { this = default(RaycastResult); }
		public override string ToString() { return "Name: " + (gameObject != null ? gameObject.name : "") + ", screenPosition: " + screenPosition; }
	}

	public abstract class BaseRaycaster : UIBehaviour {
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
		/// <summary>
		/// Null for every raycaster here, GraphicRaycaster included; Unity's GraphicRaycaster gives
		/// its canvas's worldCamera except in Screen Space - Overlay.
		/// </summary>
		public virtual Camera eventCamera { get { return null; } }
	}

	public enum EventTriggerType {
		PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move,
		InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
	}

	// Calls its entries whose eventID matches the pointer event it receives.
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
		IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler {
		[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
		[Serializable] public class Entry {
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] List<Entry> m_Delegates = new List<Entry>();
		public List<Entry> triggers { get { return m_Delegates ?? (m_Delegates = new List<Entry>()); } set { m_Delegates = value; } }

		void Execute(EventTriggerType id, BaseEventData eventData) {
			foreach (var entry in triggers.ToArray())
				if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
		}
		public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { Execute(EventTriggerType.InitializePotentialDrag, eventData); }
		public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
		public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
		public virtual void OnScroll(PointerEventData eventData) { Execute(EventTriggerType.Scroll, eventData); }
	}

	public static class ExecuteEvents {
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
		public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static readonly EventFunction<IInitializePotentialDragHandler> initializePotentialDrag = (h, d) => h.OnInitializePotentialDrag((PointerEventData)d);
		public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
		public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
		public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);
		public static readonly EventFunction<IScrollHandler> scrollHandler = (h, d) => h.OnScroll((PointerEventData)d);

		static IEnumerable<T> Handlers<T>(GameObject go) where T : IEventSystemHandler {
			if (go == null || !go.activeInHierarchy) return Enumerable.Empty<T>();
			return go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled);
		}
		// Calls functor on every active handler of type T on target; true when there was one.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			var handlers = Handlers<T>(target).ToList();
			foreach (var h in handlers) {
				// A throwing handler is caught and written with Debug.Log as a plain message;
				// Unity also catches it but reports it with Debug.LogException.
				try { functor(h, eventData); } catch (Exception e) { Debug.Log("Exception: " + e); }
			}
			return handlers.Count > 0;
		}
		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return Handlers<T>(go).Any(); }
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler {
			for (var t = root != null ? root.transform : null; t != null; t = t.parent)
				if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
			return null;
		}
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			var go = GetEventHandler<T>(root);
			if (go != null) Execute(go, eventData, functor);
			return go;
		}
	}

	public class EventSystem : UIBehaviour {
		static EventSystem s_Current, s_Fallback;
		/// <summary>
		/// Never null here: with no enabled EventSystem a shared fallback instance is made on
		/// demand, where Unity returns null.
		/// </summary>
		public static EventSystem current {
			get { return s_Current != null ? s_Current : (s_Fallback ?? (s_Fallback = new EventSystem())); }
			set { s_Current = value; }
		}
		[SerializeField] int m_DragThreshold = 10;
		public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }

		/// <summary>
		/// The most recently enabled system becomes current, and disabling it leaves only the
		/// fallback even if others are enabled; Unity keeps a list, treats its first entry as
		/// current and moves on to the next.
		/// </summary>
		protected override void OnEnable() { s_Current = this; }
		protected override void OnDisable() { if (s_Current == this) s_Current = null; }

		// Every hit Graphic under the point, topmost first (higher canvas sortingOrder, then later in hierarchy order).
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			// Hits come only from the built-in walk over Graphics; Unity's RaycastAll asks every
			// active BaseRaycaster, so physics or custom raycasters add nothing here.
			raycastResults.Clear();
			raycastResults.AddRange(Hits(eventData.position, null));
		}
		internal static List<RaycastResult> Hits(Vector2 point, Canvas only) {
			var hits = new List<KeyValuePair<int, RaycastResult>>();
			int order = 0;
			foreach (var root in EngineHost.SceneRoots()) Collect(root.transform, point, only, null, hits, ref order);
			// Only the root canvas sortingOrder and hierarchy order rank hits; sortingLayer is
			// never set or compared, while Unity ranks by sorting layer first.
			var sorted = hits.OrderByDescending(h => h.Value.sortingOrder).ThenByDescending(h => h.Key).Select(h => h.Value).ToList();
			for (int i = 0; i < sorted.Count; i++) { var r = sorted[i]; r.index = i; sorted[i] = r; }
			return sorted;
		}
		static void Collect(Transform t, Vector2 point, Canvas only, Canvas canvas, List<KeyValuePair<int, RaycastResult>> hits, ref int order) {
			var go = t.gameObject;
			if (!go.activeSelf) return;
			var c = go.GetComponent<Canvas>();
			if (c != null) {
				if (!c.enabled) return;
				canvas = c;
			}
			order++;
			var g = go.GetComponent<Graphic>();
			if (canvas != null && (only == null || canvas.rootCanvas == only.rootCanvas) && g != null && g.enabled && g.raycastTarget && t is RectTransform rt
				&& rt.ScreenRect.Contains(point) && CanvasGroup.Allows(go, cg => cg.blocksRaycasts)) {
				var root = canvas.rootCanvas;
				hits.Add(new KeyValuePair<int, RaycastResult>(order, new RaycastResult {
					gameObject = go, screenPosition = point, worldPosition = new Vector3(point.x, point.y, rt.position.z),
					worldNormal = Vector3.back, sortingOrder = root.sortingOrder, depth = order,
					module = root.GetComponent<GraphicRaycaster>()
				}));
			}
			for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), point, only, canvas, hits, ref order);
		}

		public bool IsPointerOverGameObject() { return Hits(Input.mousePosition, null).Count > 0; }
		public bool IsPointerOverGameObject(int pointerId) {
			foreach (var touch in Input.touches) if (touch.fingerId == pointerId) return Hits(touch.position, null).Count > 0;
			return IsPointerOverGameObject();
		}

		// The input module's drag part: a left-button press over UI starts a potential drag on the nearest
		// IDragHandler above the hit; moving past pixelDragThreshold begins it; release ends it.
		static PointerEventData s_Drag;
		internal static void ProcessDrag() {
			Vector2 pos = Input.mousePosition;
			if (Input.GetMouseButtonDown(0)) {
				var es = current;
				var hits = Hits(pos, null);
				var target = hits.Count > 0 ? ExecuteEvents.GetEventHandler<IDragHandler>(hits[0].gameObject) : null;
				s_Drag = target == null ? null : new PointerEventData(es) {
					position = pos, pressPosition = pos, pointerDrag = target, eligibleForClick = true, pointerPressRaycast = hits[0], pointerCurrentRaycast = hits[0]
				};
				if (s_Drag != null) ExecuteEvents.Execute(target, s_Drag, ExecuteEvents.initializePotentialDrag);
				return;
			}
			if (s_Drag == null) return;
			var data = s_Drag;
			data.delta = pos - data.position;
			data.position = pos;
			bool held = Input.GetMouseButton(0);
			if (held && !data.dragging && (pos - data.pressPosition).sqrMagnitude >= current.pixelDragThreshold * current.pixelDragThreshold) {
				data.dragging = true;
				data.eligibleForClick = false;
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
			}
			if (data.dragging && data.delta.sqrMagnitude > 0f) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
			// No Drop event is sent on release, unlike Unity's input module, which sends Drop to
			// the object under the pointer before EndDrag.
			if (!held) {
				if (data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
				data.dragging = false;
				s_Drag = null;
			}
		}
	}
}
