// Part of the Unity engine stand-in: UnityEngine.Vector2.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public const float kEpsilon = 1E-05f;
		public float x, y;

		public Vector2(float _x, float _y) { x = _x; y = _y; }

		public float this[int _i] {
			get { switch(_i) { case 0: return x; case 1: return y; default: throw new IndexOutOfRangeException("Invalid Vector2 index!"); } }
			set { switch(_i) { case 0: x = value; break; case 1: y = value; break; default: throw new IndexOutOfRangeException("Invalid Vector2 index!"); } }
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		public static Vector2 down { get { return new Vector2(0f, -1f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }
		public static Vector2 left { get { return new Vector2(-1f, 0f); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public Vector2 normalized { get { Vector2 v = this; v.Normalize(); return v; } }

		public void Set(float _x, float _y) { x = _x; y = _y; }
		public void Normalize() {
			float mag = magnitude;
			this = mag > kEpsilon ? this / mag : zero;
		}
		public void Scale(Vector2 _scale) { x *= _scale.x; y *= _scale.y; }

		public static float Dot(Vector2 _a, Vector2 _b) { return _a.x * _b.x + _a.y * _b.y; }
		public static float Distance(Vector2 _a, Vector2 _b) { return (_a - _b).magnitude; }
		public static float Angle(Vector2 _from, Vector2 _to) {
			return Mathf.Acos(Mathf.Clamp(Dot(_from.normalized, _to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		}
		public static Vector2 Scale(Vector2 _a, Vector2 _b) { return new Vector2(_a.x * _b.x, _a.y * _b.y); }
		public static Vector2 Min(Vector2 _a, Vector2 _b) { return new Vector2(Mathf.Min(_a.x, _b.x), Mathf.Min(_a.y, _b.y)); }
		public static Vector2 Max(Vector2 _a, Vector2 _b) { return new Vector2(Mathf.Max(_a.x, _b.x), Mathf.Max(_a.y, _b.y)); }
		public static Vector2 Lerp(Vector2 _a, Vector2 _b, float _t) {
			_t = Mathf.Clamp01(_t);
			return new Vector2(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t);
		}
		public static Vector2 MoveTowards(Vector2 _current, Vector2 _target, float _maxDistanceDelta) {
			Vector2 d = _target - _current;
			float dist = d.magnitude;
			if(dist <= _maxDistanceDelta || dist == 0f) return _target;
			return _current + d / dist * _maxDistanceDelta;
		}
		public static Vector2 ClampMagnitude(Vector2 _v, float _maxLength) {
			return _v.sqrMagnitude > _maxLength * _maxLength ? _v.normalized * _maxLength : _v;
		}
		public static Vector2 Reflect(Vector2 _inDirection, Vector2 _inNormal) {
			return -2f * Dot(_inNormal, _inDirection) * _inNormal + _inDirection;
		}

		public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
		public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
		public static Vector2 operator -(Vector2 _a) { return new Vector2(-_a.x, -_a.y); }
		public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
		public static Vector2 operator *(float _d, Vector2 _a) { return new Vector2(_a.x * _d, _a.y * _d); }
		public static Vector2 operator /(Vector2 _a, float _d) { return new Vector2(_a.x / _d, _a.y / _d); }
		public static bool operator ==(Vector2 _a, Vector2 _b) { return (_a - _b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector2 _a, Vector2 _b) { return !(_a == _b); }
		public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
		public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0f); }

		public override bool Equals(object _other) {
			if(!(_other is Vector2)) return false;
			Vector2 v = (Vector2)_other;
			return x.Equals(v.x) && y.Equals(v.y);
		}
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return ToString("F1"); }
		public string ToString(string _format) {
			return "(" + Mathf.Str(x, _format) + ", " + Mathf.Str(y, _format) + ")";
		}
	}
}
