// Part of the Unity engine stand-in: UnityEngine.Vector4.
using System;

namespace UnityEngine {
	public struct Vector4 {
		public float x, y, z, w;

		public Vector4(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }
		public Vector4(float _x, float _y, float _z) { x = _x; y = _y; z = _z; w = 0f; }

		public float this[int _i] {
			get { switch(_i) { case 0: return x; case 1: return y; case 2: return z; case 3: return w; default: throw new IndexOutOfRangeException("Invalid Vector4 index!"); } }
			set { switch(_i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; case 3: w = value; break; default: throw new IndexOutOfRangeException("Invalid Vector4 index!"); } }
		}

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
		public static Vector4 one { get { return new Vector4(1f, 1f, 1f, 1f); } }
		public float sqrMagnitude { get { return Dot(this, this); } }
		public float magnitude { get { return Mathf.Sqrt(Dot(this, this)); } }
		public Vector4 normalized { get { float m = magnitude; return m > 1E-05f ? this / m : zero; } }

		public static float Dot(Vector4 _a, Vector4 _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w; }
		public static Vector4 Lerp(Vector4 _a, Vector4 _b, float _t) { _t = Mathf.Clamp01(_t); return _a + (_b - _a) * _t; }

		public static Vector4 operator +(Vector4 _a, Vector4 _b) { return new Vector4(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z, _a.w + _b.w); }
		public static Vector4 operator -(Vector4 _a, Vector4 _b) { return new Vector4(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z, _a.w - _b.w); }
		public static Vector4 operator -(Vector4 _a) { return new Vector4(-_a.x, -_a.y, -_a.z, -_a.w); }
		public static Vector4 operator *(Vector4 _a, float _d) { return new Vector4(_a.x * _d, _a.y * _d, _a.z * _d, _a.w * _d); }
		public static Vector4 operator *(float _d, Vector4 _a) { return _a * _d; }
		public static Vector4 operator /(Vector4 _a, float _d) { return new Vector4(_a.x / _d, _a.y / _d, _a.z / _d, _a.w / _d); }
		public static bool operator ==(Vector4 _a, Vector4 _b) { return (_a - _b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector4 _a, Vector4 _b) { return !(_a == _b); }
		public static implicit operator Vector4(Vector3 _v) { return new Vector4(_v.x, _v.y, _v.z, 0f); }
		public static implicit operator Vector3(Vector4 _v) { return new Vector3(_v.x, _v.y, _v.z); }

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
