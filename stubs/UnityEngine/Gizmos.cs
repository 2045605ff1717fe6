// Part of the Unity engine stand-in: UnityEngine.Gizmos; drawing is a no-op, the colour and matrix are kept.
namespace UnityEngine {
	public sealed class Gizmos {
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 _from, Vector3 _to) { }
		public static void DrawRay(Vector3 _from, Vector3 _direction) { }
		public static void DrawSphere(Vector3 _center, float _radius) { }
		public static void DrawWireSphere(Vector3 _center, float _radius) { }
		public static void DrawCube(Vector3 _center, Vector3 _size) { }
		public static void DrawWireCube(Vector3 _center, Vector3 _size) { }
	}
}
