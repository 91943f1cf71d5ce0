// Stands in for UnityEngine.Time: game time advancing a fixed 1/30 s a frame, scaled by timeScale;
// real time advances the same 1/30 s a frame, unscaled.
namespace UnityEngine
{
	public sealed class Time
	{
		internal static double s_dTime;
		static double s_dRealTime;
		static float s_fTimeScale = 1f;
		// Above 0 while the app is paused behind a full-screen video: frames go on, the game's time stands still.
		internal static int s_iHeld;

		public static float deltaTime { get; private set; }

		public static float unscaledDeltaTime { get { return EngineLoop.FIXED_STEP; } }

		public static float fixedTime { get { return (float)s_dTime; } }

		public static float time { get { return (float)s_dTime; } }

		public static float realtimeSinceStartup { get { return (float)s_dRealTime; } }

		public static float timeScale { get { return s_fTimeScale; } set { s_fTimeScale = value < 0f ? 0f : value; } }

		internal static void Advance()
		{
			deltaTime = s_iHeld > 0 ? 0f : EngineLoop.FIXED_STEP * s_fTimeScale;
			s_dTime += deltaTime;
			s_dRealTime += EngineLoop.FIXED_STEP;
		}

		internal static void Reset()
		{
			s_dTime = 0;
			s_dRealTime = 0;
			s_fTimeScale = 1f;
			s_iHeld = 0;
			deltaTime = 0f;
		}
	}
}
