// Plain stand-in of the Unity 4 scripting API: Random, seeded from GAME_RANDOM_SEED so that runs repeat.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random s_rng = Make();

		static System.Random Make()
		{
			int seed;
			string s = Environment.GetEnvironmentVariable("GAME_RANDOM_SEED");
			return !string.IsNullOrEmpty(s) && int.TryParse(s, out seed) ? new System.Random(seed) : new System.Random();
		}

		internal static void Reseed() { s_rng = Make(); }

		// Maximum excluded.
		public static int Range(int min, int max) { return max <= min ? min : min + s_rng.Next(max - min); }

		// Maximum included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static float value { get { return s_rng.Next(0x1000001) / (float)0x1000000; } }
	}
}
