// Stand-in for the Unity 4 engine (UnityEngine): game time advanced by the frame loop in fixed steps.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; }
		public static int frameCount { get; private set; }

		static Time()
		{
			Reset();
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = 0.02f;
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}

		internal static void Advance()
		{
			frameCount++;
			deltaTime = 0.02f * timeScale;
			time += deltaTime;
			realtimeSinceStartup += 0.02f;
		}
	}
}
