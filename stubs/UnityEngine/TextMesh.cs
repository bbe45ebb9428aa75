// Plain stand-in of the Unity 4 scripting API: TextMesh, Font and TextAnchor (text is kept, not drawn).
using System;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class TextMesh : Component
	{
		string _text = "";

		public string text { get { return _text; } set { _text = value ?? ""; } }
		public float characterSize = 1f;
		public int fontSize = 0;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public Color color = Color.white;
		public Font font;

		// The text's box in local space, taking a glyph as half as wide as a line is high (a font
		// size of 0 means the font's own 16), placed around the origin by the anchor.
		internal void LocalExtent(out Vector3 center, out Vector3 size)
		{
			string[] lines = _text.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			float lineHeight = characterSize * (fontSize > 0 ? fontSize : 16) * 0.1f;
			size = new Vector3(longest * lineHeight * 0.5f, lines.Length * lineHeight, 0f);
			int col = (int)anchor % 3, row = (int)anchor / 3;
			center = new Vector3((1 - col) * size.x * 0.5f, (row - 1) * size.y * 0.5f, 0f);
		}
	}
}
