// Stand-in for Unity's immediate-mode GUI: nothing is drawn; a button returns true once when the host clicked its label
// in the frame it is drawn (a click on a label no button draws that frame is dropped); the labels drawn are kept for the screen.
using System.Collections.Generic;

namespace UnityEngine {
	public static class GUI {
		internal static readonly List<string> clicks = new List<string>();
		internal static List<string> drawn = new List<string>(), lastDrawn = new List<string>();
		public static Color color { get; set; } = Color.white;
		public static bool Button(Rect position, string text) { drawn.Add(text); return clicks.Remove(text); }
		internal static void EndFrame() { lastDrawn = drawn; drawn = new List<string>(); clicks.Clear(); }
		public static void Label(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
