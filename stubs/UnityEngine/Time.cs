// Part of the Unity engine stand-in: Time, advanced by Engine.Frame.
namespace UnityEngine
{
	public sealed class Time
	{
		internal static double s_time, s_fixedTime, s_realTime;
		internal static float s_deltaTime, s_unscaledDeltaTime;
		internal static bool s_inFixedUpdate;
		static float s_timeScale = 1f, s_fixedDeltaTime = 0.02f;
		static int s_frameCount;

		public static float deltaTime { get { return s_inFixedUpdate ? s_fixedDeltaTime : s_deltaTime; } }
		public static float fixedDeltaTime { get { return s_fixedDeltaTime; } set { s_fixedDeltaTime = value; } }
		public static float time { get { return (float)(s_inFixedUpdate ? s_fixedTime : s_time); } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static int frameCount { get { return s_frameCount; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0f ? 0f : value; } }

		internal static void BeginFrame(float _dt)
		{
			s_frameCount++;
			s_unscaledDeltaTime = _dt;
			s_realTime += _dt;
			// The scaled delta is not capped here, unlike Unity, where Time.maximumDeltaTime
			// limits deltaTime after a long frame.
			s_deltaTime = _dt * s_timeScale;
			s_time += s_deltaTime;
		}

		internal static void Reset()
		{
			s_time = s_fixedTime = s_realTime = 0;
			s_deltaTime = s_unscaledDeltaTime = 0f;
			s_inFixedUpdate = false;
			s_timeScale = 1f; s_fixedDeltaTime = 0.02f; s_frameCount = 0;
		}
	}
}
