// Stand-in for the Unity engine (IMGUI: GUI, GUILayout, GUIStyle): nothing is drawn; a button is "clicked" when the host clicks its label.
// This is not Unity: a plain replacement.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight }

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>
		/// One click per label: the first button drawn takes it, unlike Unity.
		/// </summary>
		internal static readonly HashSet<string> clicked = new HashSet<string>();
		public static int depth { get; set; }
		public static bool Button(Rect position, string text) { return clicked.Remove(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return clicked.Remove(text); }
		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class GUILayout
	{
		public static void Label(string text) { }
		public static bool Button(string text) { return GUI.clicked.Remove(text); }
	}
}
