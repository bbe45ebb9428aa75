// Plain stand-in of the Unity 4 scripting API: Application (levels, quit, data folder, URLs).
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		static string s_dataPath;

		// Loaded at the end of the frame: every object not kept by DontDestroyOnLoad is destroyed and the
		// host builds the level.
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static void LoadLevel(int index) { Engine.RequestLevel(Engine.LevelName(index)); }
		public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
		public static int loadedLevel { get { return Engine.s_levelIndex; } }

		public static void Quit() { Engine.RequestQuit(); }

		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; }

		// From GAME_DATA_PATH (default ./data); created when first asked for.
		public static string persistentDataPath
		{
			get
			{
				if (s_dataPath == null)
				{
					string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					s_dataPath = Path.GetFullPath(string.IsNullOrEmpty(p) ? "data" : p);
					Directory.CreateDirectory(s_dataPath);
				}
				return s_dataPath;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		internal static void Reset() { s_dataPath = null; targetFrameRate = 0; }
	}
}
