// Stand-in for Unity's LayoutUtility: preferred sizes from a Text's text (a plain font model) or else the rect's current size.
namespace UnityEngine.UI {
	public static class LayoutUtility {
		static float Preferred(RectTransform rect, int axis) {
			var text = rect.GetComponent<Text>();
			if (text != null) return axis == 0 ? text.preferredWidth : text.preferredHeight;
			return rect.rect.size[axis];
		}
		public static float GetPreferredWidth(RectTransform rect) { return Preferred(rect, 0); }
		public static float GetPreferredHeight(RectTransform rect) { return Preferred(rect, 1); }
	}
}
