// Part of the Unity engine stand-in: UnityEngine.Vector3.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public const float kEpsilon = 1E-05f;
		public float x, y, z;

		public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
		public Vector3(float _x, float _y) { x = _x; y = _y; z = 0f; }

		public float this[int _i] {
			get { switch(_i) { case 0: return x; case 1: return y; case 2: return z; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
			set { switch(_i) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }

		public void Set(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
		public void Normalize() { this = Normalize(this); }
		public void Scale(Vector3 _scale) { x *= _scale.x; y *= _scale.y; z *= _scale.z; }

		public static Vector3 Normalize(Vector3 _v) {
			float mag = _v.magnitude;
			return mag > kEpsilon ? _v / mag : zero;
		}
		public static float Magnitude(Vector3 _v) { return _v.magnitude; }
		public static float SqrMagnitude(Vector3 _v) { return _v.sqrMagnitude; }
		public static float Dot(Vector3 _a, Vector3 _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z; }
		public static Vector3 Cross(Vector3 _a, Vector3 _b) {
			return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
		}
		public static float Distance(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude; }
		public static Vector3 Scale(Vector3 _a, Vector3 _b) { return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z); }
		public static Vector3 Min(Vector3 _a, Vector3 _b) { return new Vector3(Mathf.Min(_a.x, _b.x), Mathf.Min(_a.y, _b.y), Mathf.Min(_a.z, _b.z)); }
		public static Vector3 Max(Vector3 _a, Vector3 _b) { return new Vector3(Mathf.Max(_a.x, _b.x), Mathf.Max(_a.y, _b.y), Mathf.Max(_a.z, _b.z)); }
		public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) {
			_t = Mathf.Clamp01(_t);
			return new Vector3(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t, _a.z + (_b.z - _a.z) * _t);
		}
		public static Vector3 MoveTowards(Vector3 _current, Vector3 _target, float _maxDistanceDelta) {
			Vector3 d = _target - _current;
			float dist = d.magnitude;
			if(dist <= _maxDistanceDelta || dist == 0f) return _target;
			return _current + d / dist * _maxDistanceDelta;
		}
		public static Vector3 Project(Vector3 _vector, Vector3 _onNormal) {
			float sqr = Dot(_onNormal, _onNormal);
			if(sqr < Mathf.Epsilon) return zero;
			return _onNormal * Dot(_vector, _onNormal) / sqr;
		}
		public static Vector3 Reflect(Vector3 _inDirection, Vector3 _inNormal) {
			return -2f * Dot(_inNormal, _inDirection) * _inNormal + _inDirection;
		}
		public static float Angle(Vector3 _from, Vector3 _to) {
			return Mathf.Acos(Mathf.Clamp(Dot(_from.normalized, _to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		}
		public static Vector3 ClampMagnitude(Vector3 _v, float _maxLength) {
			return _v.sqrMagnitude > _maxLength * _maxLength ? _v.normalized * _maxLength : _v;
		}
		public static Vector3 SmoothDamp(Vector3 _current, Vector3 _target, ref Vector3 _velocity, float _smoothTime) {
			return SmoothDamp(_current, _target, ref _velocity, _smoothTime, Mathf.Infinity, Time.deltaTime);
		}
		public static Vector3 SmoothDamp(Vector3 _current, Vector3 _target, ref Vector3 _velocity, float _smoothTime, float _maxSpeed) {
			return SmoothDamp(_current, _target, ref _velocity, _smoothTime, _maxSpeed, Time.deltaTime);
		}
		public static Vector3 SmoothDamp(Vector3 _current, Vector3 _target, ref Vector3 _velocity, float _smoothTime, float _maxSpeed, float _deltaTime) {
			_smoothTime = Mathf.Max(0.0001f, _smoothTime);
			float omega = 2f / _smoothTime, k = omega * _deltaTime;
			float exp = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
			Vector3 original = _target;
			Vector3 change = ClampMagnitude(_current - _target, _maxSpeed * _smoothTime);
			_target = _current - change;
			Vector3 temp = (_velocity + omega * change) * _deltaTime;
			_velocity = (_velocity - omega * temp) * exp;
			Vector3 output = _target + (change + temp) * exp;
			if(Dot(original - _current, output - original) > 0f) {
				output = original;
				_velocity = (output - original) / _deltaTime;
			}
			return output;
		}

		public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
		public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
		public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
		public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
		public static Vector3 operator *(float _d, Vector3 _a) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
		public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }
		public static bool operator ==(Vector3 _a, Vector3 _b) { return SqrMagnitude(_a - _b) < 9.99999944E-11f; }
		public static bool operator !=(Vector3 _a, Vector3 _b) { return !(_a == _b); }

		public override bool Equals(object _other) {
			if(!(_other is Vector3)) return false;
			Vector3 v = (Vector3)_other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return ToString("F1"); }
		public string ToString(string _format) {
			return "(" + Mathf.Str(x, _format) + ", " + Mathf.Str(y, _format) + ", " + Mathf.Str(z, _format) + ")";
		}
	}
}
