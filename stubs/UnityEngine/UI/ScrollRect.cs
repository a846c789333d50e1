// Stand-in for Unity's ScrollRect: drags move the content, normalizedPosition maps the content position over (content size - viewport size) to 0..1, elastic bounds and inertia in LateUpdate.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	/// <summary>
	/// Unlike Unity's ScrollRect, this stub does not handle scroll events, so the mouse wheel never
	/// moves it. It also has no scrollbars and no public movementType, elasticity or
	/// decelerationRate, so those three keep their serialized values.
	/// </summary>
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content, m_Viewport;
		[SerializeField] bool m_Horizontal = true, m_Vertical = true, m_Inertia = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_Elasticity = 0.1f, m_DecelerationRate = 0.135f;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[NonSerialized] Vector2 m_Velocity, m_PointerStartLocalCursor, m_ContentStartPosition, m_PrevPosition;
		[NonSerialized] bool m_Dragging;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

		// Content bounds in the view's local space; a content smaller than the view is widened around its pivot, as Unity does.
		Rect ContentBounds() {
			Rect view = viewRect.rect, c = m_Content.RectIn(viewRect);
			for (int i = 0; i < 2; i++) {
				float excess = view.size[i] - c.size[i];
				if (excess <= 0f) continue;
				Vector2 min = c.min, max = c.max;
				min[i] -= excess * m_Content.pivot[i];
				max[i] += excess * (1f - m_Content.pivot[i]);
				c = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
			}
			return c;
		}
		// Units of the content's parent space per view-local unit.
		float Ratio(int axis) {
			float view = viewRect.lossyScale[axis], parent = m_Content.parent != null ? m_Content.parent.lossyScale[axis] : 1f;
			return view != 0f && parent != 0f ? view / parent : 1f;
		}

		public Vector2 normalizedPosition {
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
		}
		public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

		float GetNormalizedPosition(int axis) {
			if (m_Content == null) return 0f;
			Rect view = viewRect.rect, c = ContentBounds();
			float hidden = c.size[axis] - view.size[axis];
			if (hidden <= 0f) return view.min[axis] > c.min[axis] ? 1f : 0f;
			return (view.min[axis] - c.min[axis]) / hidden;
		}
		void SetNormalizedPosition(float value, int axis) {
			if (m_Content == null) return;
			Rect view = viewRect.rect, c = ContentBounds();
			float hidden = c.size[axis] - view.size[axis];
			float move = (view.min[axis] - value * hidden - c.min[axis]) * Ratio(axis);
			if (Mathf.Abs(move) > 0.01f) {
				Vector2 pos = m_Content.anchoredPosition;
				pos[axis] += move;
				m_Content.anchoredPosition = pos;
				m_Velocity[axis] = 0f;
			}
		}

		// How far the content (moved by delta, in content-parent units) must move back to fill the view, in the same units.
		Vector2 CalculateOffset(Vector2 delta) {
			Vector2 offset = Vector2.zero;
			if (m_MovementType == MovementType.Unrestricted) return offset;
			Rect view = viewRect.rect, c = ContentBounds();
			Vector2 min = c.min, max = c.max;
			if (m_Horizontal) {
				min.x += delta.x / Ratio(0); max.x += delta.x / Ratio(0);
				if (min.x > view.xMin) offset.x = view.xMin - min.x;
				else if (max.x < view.xMax) offset.x = view.xMax - max.x;
			}
			if (m_Vertical) {
				min.y += delta.y / Ratio(1); max.y += delta.y / Ratio(1);
				if (max.y < view.yMax) offset.y = view.yMax - max.y;
				else if (min.y > view.yMin) offset.y = view.yMin - min.y;
			}
			return new Vector2(offset.x * Ratio(0), offset.y * Ratio(1));
		}
		static float RubberDelta(float overStretching, float viewSize) {
			return (1f - 1f / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * Mathf.Sign(overStretching);
		}
		void SetContentAnchoredPosition(Vector2 position) {
			Vector2 current = m_Content.anchoredPosition;
			if (!m_Horizontal) position.x = current.x;
			if (!m_Vertical) position.y = current.y;
			if (position != current) m_Content.anchoredPosition = position;
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) {
			if (eventData.button == PointerEventData.InputButton.Left) m_Velocity = Vector2.zero;
		}
		public virtual void OnBeginDrag(PointerEventData eventData) {
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}
		public virtual void OnDrag(PointerEventData eventData) {
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
			Vector2 cursor;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out cursor)) return;
			Vector2 delta = cursor - m_PointerStartLocalCursor;
			Vector2 position = m_ContentStartPosition + new Vector2(delta.x * Ratio(0), delta.y * Ratio(1));
			Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
			position += offset;
			if (m_MovementType == MovementType.Elastic) {
				Rect view = viewRect.rect;
				for (int i = 0; i < 2; i++)
					if (offset[i] != 0f) position[i] -= RubberDelta(offset[i], view.size[i] * Ratio(i));
			}
			SetContentAnchoredPosition(position);
		}
		public virtual void OnEndDrag(PointerEventData eventData) {
			if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false;
		}

		protected override void OnDisable() {
			m_Dragging = false;
			m_Velocity = Vector2.zero;
		}

		// Springs back into bounds and glides with inertia when not dragged; tracks drag velocity; reports changes.
		protected virtual void LateUpdate() {
			if (m_Content == null) return;
			float dt = Time.deltaTime;
			Vector2 offset = CalculateOffset(Vector2.zero);
			if (!m_Dragging && dt > 0f && (offset != Vector2.zero || m_Velocity != Vector2.zero)) {
				Vector2 position = m_Content.anchoredPosition;
				for (int i = 0; i < 2; i++) {
					if (m_MovementType == MovementType.Elastic && offset[i] != 0f) {
						float speed = m_Velocity[i];
						position[i] = Mathf.SmoothDamp(position[i], position[i] + offset[i], ref speed, m_Elasticity, Mathf.Infinity, dt);
						m_Velocity[i] = Mathf.Abs(speed) < 1f ? 0f : speed;
					} else if (m_Inertia) {
						m_Velocity[i] *= Mathf.Pow(m_DecelerationRate, dt);
						if (Mathf.Abs(m_Velocity[i]) < 1f) m_Velocity[i] = 0f;
						position[i] += m_Velocity[i] * dt;
					} else m_Velocity[i] = 0f;
				}
				if (m_MovementType == MovementType.Clamped) position += CalculateOffset(position - m_Content.anchoredPosition);
				SetContentAnchoredPosition(position);
			}
			if (m_Dragging && m_Inertia && dt > 0f)
				m_Velocity = Vector2.Lerp(m_Velocity, (m_Content.anchoredPosition - m_PrevPosition) / dt, dt * 10f);
			if (m_Content.anchoredPosition != m_PrevPosition) {
				m_PrevPosition = m_Content.anchoredPosition;
				m_OnValueChanged.Invoke(normalizedPosition);
			}
		}
	}
}
