// Stand-in for UnityEngine.Time: the game clock, advanced by a fixed 1/60 s frame step scaled by timeScale (never the wall clock).
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameStep = 1f / 60f;

		static float m_TimeScale = 1f;
		static float m_FixedDeltaTime = 0.02f;
		internal static float frameDelta = FrameStep;
		internal static double scaledClock;
		internal static double unscaledClock;
		internal static double fixedClock;
		internal static double levelLoadClock;
		internal static double fixedAccumulator;
		internal static int frames;
		internal static bool inFixedStep;

		/// <summary>The scaled length of this frame; fixedDeltaTime inside FixedUpdate.</summary>
		public static float deltaTime => inFixedStep ? m_FixedDeltaTime : frameDelta;

		public static float unscaledDeltaTime => FrameStep;

		public static float time => inFixedStep ? (float)fixedClock : (float)scaledClock;

		public static float unscaledTime => (float)unscaledClock;

		/// <summary>
		/// This follows the frame steps, while Unity's value keeps counting real time between
		/// frames and while the player is paused.
		/// </summary>
		public static float realtimeSinceStartup => (float)unscaledClock;

		public static float timeSinceLevelLoad => (float)(scaledClock - levelLoadClock);

		public static int frameCount => frames;

		public static float timeScale
		{
			get { return m_TimeScale; }
			set { m_TimeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return m_FixedDeltaTime; }
			set { m_FixedDeltaTime = value < 0.0001f ? 0.0001f : value; }
		}

		internal static void BeginFrame()
		{
			frameDelta = FrameStep * m_TimeScale;
		}

		internal static void EndFrame()
		{
			scaledClock += frameDelta;
			unscaledClock += FrameStep;
			frames++;
		}

		internal static void Reset()
		{
			m_TimeScale = 1f;
			m_FixedDeltaTime = 0.02f;
			frameDelta = FrameStep;
			scaledClock = 0;
			unscaledClock = 0;
			fixedClock = 0;
			levelLoadClock = 0;
			fixedAccumulator = 0;
			frames = 0;
			inFixedStep = false;
		}
	}
}
