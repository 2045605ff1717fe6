// Part of the Unity engine stand-in: UnityEngine.Gizmos; drawing is a no-op, the colour is kept.
namespace UnityEngine {
	public sealed class Gizmos {
		public static Color color = Color.white;

		public static void DrawLine(Vector3 _from, Vector3 _to) { }
	}
}
