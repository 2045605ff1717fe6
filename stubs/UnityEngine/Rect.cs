// Part of the Unity engine stand-in: UnityEngine.Rect.
namespace UnityEngine {
	public struct Rect {
		public float x, y, width, height;

		public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }

		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }

		public static bool operator ==(Rect _a, Rect _b) { return _a.x == _b.x && _a.y == _b.y && _a.width == _b.width && _a.height == _b.height; }
		public static bool operator !=(Rect _a, Rect _b) { return !(_a == _b); }
		public override bool Equals(object _other) { return _other is Rect && this == (Rect)_other; }
		public override int GetHashCode() { return x.GetHashCode() ^ width.GetHashCode() << 2 ^ y.GetHashCode() >> 2 ^ height.GetHashCode() >> 1; }
		public override string ToString() {
			return "(x:" + Mathf.Str(x, "F2") + ", y:" + Mathf.Str(y, "F2") + ", width:" + Mathf.Str(width, "F2") + ", height:" + Mathf.Str(height, "F2") + ")";
		}
	}
}
