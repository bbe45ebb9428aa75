// Plain stand-in of the Unity 4 scripting API: immediate-mode GUI keeps its state (colour, matrix, depth, skin) and draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public int fontSize;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool wordWrap;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; font = other.font; fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}

		// A style named by a string is looked up in the current skin.
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
	}

	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		public Font font;

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!styles.TryGetValue(styleName, out s))
			{
				s = new GUIStyle { name = styleName };
				styles[styleName] = s;
			}
			return s;
		}
	}

	public static class GUI
	{
		static GUISkin _skin;
		static readonly GUISkin defaultSkin = new GUISkin { name = "GameSkin" };
		static int groupDepth;

		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth;

		public static GUISkin skin { get { return _skin != null ? _skin : defaultSkin; } set { _skin = value; } }

		public static void DrawTexture(Rect position, Texture image) { }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		/// <summary>
		/// Always returns false here, so a click is never reported, unlike Unity, which returns
		/// true in the frame the button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { groupDepth++; }
		public static void EndGroup() { if (groupDepth > 0) groupDepth--; }
	}
}
