// Part of the Unity engine stand-in: UnityEngine.Bounds (an axis-aligned box).
namespace UnityEngine {
	/// <summary>
	/// Unity's Bounds also offers Contains, Intersects, Expand and ClosestPoint, which this stub
	/// lacks.
	/// </summary>
	public struct Bounds {
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 _center, Vector3 _size) { center = _center; extents = _size * 0.5f; }

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 _min, Vector3 _max) {
			extents = (_max - _min) * 0.5f;
			center = _min + extents;
		}
		public void Encapsulate(Vector3 _point) { SetMinMax(Vector3.Min(min, _point), Vector3.Max(max, _point)); }
		public void Encapsulate(Bounds _bounds) {
			Encapsulate(_bounds.center - _bounds.extents);
			Encapsulate(_bounds.center + _bounds.extents);
		}

		public override bool Equals(object _other) {
			if(!(_other is Bounds)) return false;
			Bounds b = (Bounds)_other;
			return center.Equals(b.center) && extents.Equals(b.extents);
		}
		public override int GetHashCode() { return center.GetHashCode() ^ extents.GetHashCode() << 2; }
		public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
	}
}
