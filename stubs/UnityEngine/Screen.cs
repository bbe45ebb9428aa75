// Plain stand-in of the Unity 4 scripting API: Screen, a 1024 x 768 display.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public sealed class Screen
	{
		const int DisplayWidth = 1024, DisplayHeight = 768;
		static int s_width = DisplayWidth, s_height = DisplayHeight;
		static bool s_fullScreen = true;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static bool fullScreen { get { return s_fullScreen; } set { s_fullScreen = value; } }
		public static int sleepTimeout { get; set; }

		public static Resolution currentResolution
		{
			get { Resolution r = new Resolution(); r.width = DisplayWidth; r.height = DisplayHeight; r.refreshRate = 60; return r; }
		}

		/// <summary>
		/// The new size takes effect at once here, whereas Unity applies a resolution switch only
		/// when the current frame has finished.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_width = width;
			s_height = height;
			s_fullScreen = fullscreen;
		}

		internal static void Reset() { s_width = DisplayWidth; s_height = DisplayHeight; s_fullScreen = true; sleepTimeout = 0; }
	}
}
