// Part of the Unity engine stand-in: UnityEngine.Screen (host-settable size; defaults 1280x720).
namespace UnityEngine {
	public sealed class Screen {
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 160f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool fullScreen = true;
		public static bool showCursor = true;
	}

	public sealed class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
