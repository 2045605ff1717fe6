// Part of the Unity engine stand-in: UnityEngine.Screen (host-settable size; defaults 1280x720).
namespace UnityEngine {
	public sealed class Screen {
		public static int width = 1280;
		public static int height = 720;
	}
}
