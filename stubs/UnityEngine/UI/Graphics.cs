// Stand-in for Unity's UI graphics (Graphic, MaskableGraphic, Text, Image, RawImage, Mask, GraphicRaycaster): they hold what they draw and take part in the UI hit test.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour {
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		[SerializeField] protected Material m_Material;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		[SerializeField] protected string m_Text = "";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }

		// A plain font model: CJK and other wide characters are one em wide, the rest 0.55 em; lines are 1.2 em.
		static float Width(string line, int size) {
			float w = 0f;
			foreach (char ch in line) w += (ch < 0x2E80 ? 0.55f : 1f) * size;
			return w;
		}
		public float preferredWidth {
			get {
				float w = 0f;
				foreach (var line in m_Text.Split('\n')) w = Mathf.Max(w, Width(line, m_FontSize));
				return w;
			}
		}
		// Lines wrap at the rect's width.
		public float preferredHeight {
			get {
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				int lines = 0;
				foreach (var line in m_Text.Split('\n'))
					lines += width > 0f ? Mathf.Max(1, Mathf.CeilToInt(Width(line, m_FontSize) / width)) : 1;
				return lines * m_FontSize * 1.2f;
			}
		}
	}

	public class Image : MaskableGraphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type;
		[SerializeField] bool m_PreserveAspect;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Type type { get { return m_Type; } set { m_Type = value; } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic {
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
	}

	// Clipping is not drawn here; the Mask only marks its object.
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour {
		[SerializeField] bool m_ShowMaskGraphic = true;
		public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster {
		// The hits of the shared UI hit test that belong to this raycaster's canvas.
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) {
			var canvas = GetComponent<Canvas>();
			if (canvas != null) resultAppendList.AddRange(EventSystem.Hits(eventData.position, canvas));
		}
	}
}
