// Plain stand-in of the Unity 4 scripting API: SystemInfo (fixed values of a mid-range phone) and the on-screen keyboard.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static int processorCount { get { return 2; } }
		public static int systemMemorySize { get { return 1024; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	// The keyboard stays open with the text it was given until something closes it: the host
	// finds the last opened one in `current`, sets its text, and sets done (and active false).
	public class TouchScreenKeyboard
	{
		public static TouchScreenKeyboard current;

		public string text;
		public bool active;
		public bool done;
		public TouchScreenKeyboardType type { get; private set; }

		TouchScreenKeyboard(string text, TouchScreenKeyboardType type)
		{
			this.text = text ?? "";
			this.type = type;
			active = true;
		}

		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			current = new TouchScreenKeyboard(text, keyboardType);
			return current;
		}
	}
}
