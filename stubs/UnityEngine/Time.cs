// Stand-in for UnityEngine.Time and UnityEngine.Screen: game time from the host's frames, and the
// screen size that the host sets.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = time = unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static bool fullScreen { get; set; }

		public static void SetSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
