// Part of the Unity engine stand-in: UnityEngine.QualitySettings (Unity's six default levels, host-settable, default 3 "Good").
namespace UnityEngine {
	public sealed class QualitySettings {
		static int s_level = 3;
		public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int _index) { s_level = Mathf.Clamp(_index, 0, 5); }
		public static void SetQualityLevel(int _index, bool _applyExpensiveChanges) { SetQualityLevel(_index); }
		public static int vSyncCount = 1;
		public static int antiAliasing = 0;
	}
}
