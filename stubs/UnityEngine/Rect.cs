// Part of the Unity engine stand-in: UnityEngine.Rect.
namespace UnityEngine {
	public struct Rect {
		public float x, y, width, height;

		public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }

		public static Rect MinMaxRect(float _xmin, float _ymin, float _xmax, float _ymax) { return new Rect(_xmin, _ymin, _xmax - _xmin, _ymax - _ymin); }

		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } set { x = value.x - width / 2f; y = value.y - height / 2f; } }
		public float xMin { get { return x; } set { float xmax = xMax; x = value; width = xmax - x; } }
		public float yMin { get { return y; } set { float ymax = yMax; y = value; height = ymax - y; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }

		public bool Contains(Vector2 _p) { return _p.x >= xMin && _p.x < xMax && _p.y >= yMin && _p.y < yMax; }
		public bool Contains(Vector3 _p) { return Contains((Vector2)_p); }
		public bool Overlaps(Rect _o) { return _o.xMax > xMin && _o.xMin < xMax && _o.yMax > yMin && _o.yMin < yMax; }

		public static bool operator ==(Rect _a, Rect _b) { return _a.x == _b.x && _a.y == _b.y && _a.width == _b.width && _a.height == _b.height; }
		public static bool operator !=(Rect _a, Rect _b) { return !(_a == _b); }
		public override bool Equals(object _other) { return _other is Rect && this == (Rect)_other; }
		public override int GetHashCode() { return x.GetHashCode() ^ width.GetHashCode() << 2 ^ y.GetHashCode() >> 2 ^ height.GetHashCode() >> 1; }
		public override string ToString() {
			return "(x:" + Mathf.Str(x, "F2") + ", y:" + Mathf.Str(y, "F2") + ", width:" + Mathf.Str(width, "F2") + ", height:" + Mathf.Str(height, "F2") + ")";
		}
	}
}
