// Part of the Unity engine stand-in: UnityEngine.Vector4.
using System;

namespace UnityEngine {
	/// <summary>
	/// Unlike Unity's Vector4, this stub has no operators, so == does not compile.
	/// </summary>
	public struct Vector4 {
		public float x, y, z, w;

		public Vector4(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

		public override bool Equals(object _other) {
			if(!(_other is Vector4)) return false;
			Vector4 v = (Vector4)_other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w);
		}
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1; }
		public override string ToString() {
			return "(" + Mathf.Str(x, "F1") + ", " + Mathf.Str(y, "F1") + ", " + Mathf.Str(z, "F1") + ", " + Mathf.Str(w, "F1") + ")";
		}
	}
}
