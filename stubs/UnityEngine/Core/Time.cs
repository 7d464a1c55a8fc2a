// Stand-in for Unity's Time: a clock that advances a fixed step per frame, so runs repeat and long waits pass quickly.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Step = 1f / 30f;
		static float s_TimeScale = 1f;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float realtimeSinceStartup { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; }
		internal static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = s_Step;
			unscaledTime += s_Step;
			// Also advances by the fixed step, unlike Unity, where it follows the real clock.
			realtimeSinceStartup += s_Step;
			deltaTime = s_Step * s_TimeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
			realtimeSinceStartup = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			time = 0f;
			deltaTime = 0f;
			frameCount = 0;
		}

		static Time()
		{
			fixedDeltaTime = 0.02f;
		}
	}
}
