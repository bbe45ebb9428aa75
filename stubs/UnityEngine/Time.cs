// Plain stand-in of the Unity 4 scripting API: Time, a game clock of fixed 1/60 s frames.
namespace UnityEngine
{
	public sealed class Time
	{
		internal const float Frame = 1f / 60f;
		internal static double s_time, s_fixedTime, s_levelLoadTime, s_unscaled;
		internal static int s_frameCount;
		internal static bool s_inFixed;
		static float s_timeScale = 1f, s_fixedDeltaTime = Frame, s_smoothDeltaTime = Frame;

		// Scaled game time; inside FixedUpdate it is the fixed clock, as in Unity.
		public static float time { get { return (float)(s_inFixed ? s_fixedTime : s_time); } }
		public static float deltaTime { get { return s_inFixed ? s_fixedDeltaTime : Frame * s_timeScale; } }
		public static float fixedDeltaTime { get { return s_fixedDeltaTime; } set { s_fixedDeltaTime = value > 0.0001f ? value : 0.0001f; } }
		public static float smoothDeltaTime { get { return s_smoothDeltaTime; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0 ? 0 : value; } }
		public static float timeSinceLevelLoad { get { return (float)(s_time - s_levelLoadTime); } }
		public static int frameCount { get { return s_frameCount; } }
		// Unscaled clock of game frames, not the wall clock, so that runs repeat.
		public static float realtimeSinceStartup { get { return (float)s_unscaled; } }

		internal static void Advance()
		{
			s_frameCount++;
			s_unscaled += Frame;
			s_time += (double)Frame * s_timeScale;
			s_smoothDeltaTime += (Frame * s_timeScale - s_smoothDeltaTime) * 0.2f;
		}

		internal static void Reset()
		{
			s_time = s_fixedTime = s_levelLoadTime = s_unscaled = 0;
			s_frameCount = 0;
			s_inFixed = false;
			s_timeScale = 1f;
			s_fixedDeltaTime = Frame;
			s_smoothDeltaTime = Frame;
		}
	}
}
