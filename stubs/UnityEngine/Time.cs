// Stand-in for Unity's Time: game time advances by Engine.frameTime * timeScale each Step.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time;
		static double s_realtime;
		static float s_deltaTime;
		static float s_timeScale = 1f;
		static int s_frameCount;

		public static float deltaTime { get { return s_deltaTime; } }

		public static float time { get { return (float)s_time; } }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;

		// Frame time, unscaled: the stepped clock, not the wall clock.
		public static float realtimeSinceStartup { get { return (float)s_realtime; } }

		public static int frameCount { get { return s_frameCount; } }

		internal static void Advance(float frameTime)
		{
			s_frameCount++;
			s_deltaTime = frameTime * s_timeScale;
			s_time += s_deltaTime;
			s_realtime += frameTime;
		}

		internal static void Clear()
		{
			s_time = 0;
			s_realtime = 0;
			s_deltaTime = 0f;
			s_timeScale = 1f;
			s_frameCount = 0;
		}
	}
}
