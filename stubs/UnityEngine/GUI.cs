// Stand-in for Unity's immediate-mode GUI: nothing is drawn; a button returns true once when the host clicked its label.
using System.Collections.Generic;

namespace UnityEngine {
	public static class GUI {
		internal static readonly List<string> clicks = new List<string>();
		public static Color color { get; set; } = Color.white;
		public static bool Button(Rect position, string text) { return clicks.Remove(text); }
		public static void Label(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
