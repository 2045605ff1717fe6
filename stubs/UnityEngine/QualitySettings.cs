// Part of the Unity engine stand-in: UnityEngine.QualitySettings (level 3, "Good", of Unity's six).
namespace UnityEngine {
	public sealed class QualitySettings {
		public static int GetQualityLevel() { return 3; }
	}
}
