// Part of the Unity engine stand-in: UnityEngine.Quaternion (Euler angles in Unity's Z, then X, then Y order).
using System;

namespace UnityEngine {
	public struct Quaternion {
		public const float kEpsilon = 1E-06f;
		public float x, y, z, w;

		public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public Vector3 eulerAngles {
			get {
				// Rotation matrix R = Ry * Rx * Rz, read back from its elements (in double for precision near the poles).
				double qx = x, qy = y, qz = z, qw = w;
				double r12 = 2 * (qy * qz - qw * qx), ex, ey, ez;
				if(Math.Abs(r12) > 0.9999995) {
					ex = r12 < 0 ? 90 : -90;
					ey = Math.Atan2(-2 * (qx * qz - qw * qy), 1 - 2 * (qy * qy + qz * qz)) * (180 / Math.PI);
					ez = 0;
				} else {
					ex = Math.Asin(-r12) * (180 / Math.PI);
					ey = Math.Atan2(2 * (qx * qz + qw * qy), 1 - 2 * (qx * qx + qy * qy)) * (180 / Math.PI);
					ez = Math.Atan2(2 * (qx * qy + qw * qz), 1 - 2 * (qx * qx + qz * qz)) * (180 / Math.PI);
				}
				return new Vector3(MakePositive((float)ex), MakePositive((float)ey), MakePositive((float)ez));
			}
			set { this = Euler(value); }
		}
		static float MakePositive(float _deg) {
			const float flip = -0.0001f * Mathf.Rad2Deg;
			if(_deg < flip) _deg += 360f;
			else if(_deg > 360f + flip) _deg -= 360f;
			return _deg;
		}

		public static Quaternion Euler(float _x, float _y, float _z) {
			return AngleAxis(_y, Vector3.up) * AngleAxis(_x, Vector3.right) * AngleAxis(_z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 _euler) { return Euler(_euler.x, _euler.y, _euler.z); }

		public static Quaternion AngleAxis(float _angle, Vector3 _axis) {
			float mag = _axis.magnitude;
			if(mag < Vector3.kEpsilon) return identity;
			float half = _angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(half) / mag;
			return new Quaternion(_axis.x * s, _axis.y * s, _axis.z * s, Mathf.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 _forward) { return LookRotation(_forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 _forward, Vector3 _upwards) {
			if(_forward.sqrMagnitude < 1E-10f) {
				Debug.Log("Look rotation viewing vector is zero");
				return identity;
			}
			Vector3 f = _forward.normalized;
			Vector3 r = Vector3.Cross(_upwards, f);
			if(r.sqrMagnitude < 1E-10f) return FromToRotation(Vector3.forward, f);
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
		}
		internal static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22) {
			float trace = m00 + m11 + m22;
			Quaternion q;
			if(trace > 0f) {
				float s = Mathf.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			} else if(m00 > m11 && m00 > m22) {
				float s = Mathf.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			} else if(m11 > m22) {
				float s = Mathf.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			} else {
				float s = Mathf.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static Quaternion FromToRotation(Vector3 _from, Vector3 _to) {
			Vector3 a = _from.normalized, b = _to.normalized;
			float d = Vector3.Dot(a, b);
			if(d < -0.999999f) {
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if(axis.sqrMagnitude < 1E-06f) axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
		}

		public static Quaternion Inverse(Quaternion _q) {
			float n = Dot(_q, _q);
			if(n < kEpsilon) return _q;
			return new Quaternion(-_q.x / n, -_q.y / n, -_q.z / n, _q.w / n);
		}
		public static float Dot(Quaternion _a, Quaternion _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w; }
		static Quaternion Normalize(Quaternion _q) {
			float m = Mathf.Sqrt(Dot(_q, _q));
			if(m < Mathf.Epsilon) return identity;
			return new Quaternion(_q.x / m, _q.y / m, _q.z / m, _q.w / m);
		}

		public static Quaternion Lerp(Quaternion _a, Quaternion _b, float _t) {
			_t = Mathf.Clamp01(_t);
			if(Dot(_a, _b) < 0f) _b = new Quaternion(-_b.x, -_b.y, -_b.z, -_b.w);
			return Normalize(new Quaternion(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t, _a.z + (_b.z - _a.z) * _t, _a.w + (_b.w - _a.w) * _t));
		}

		public static Quaternion operator *(Quaternion _l, Quaternion _r) {
			return new Quaternion(
				_l.w * _r.x + _l.x * _r.w + _l.y * _r.z - _l.z * _r.y,
				_l.w * _r.y + _l.y * _r.w + _l.z * _r.x - _l.x * _r.z,
				_l.w * _r.z + _l.z * _r.w + _l.x * _r.y - _l.y * _r.x,
				_l.w * _r.w - _l.x * _r.x - _l.y * _r.y - _l.z * _r.z);
		}
		public static Vector3 operator *(Quaternion _q, Vector3 _p) {
			float x2 = _q.x * 2f, y2 = _q.y * 2f, z2 = _q.z * 2f;
			float xx = _q.x * x2, yy = _q.y * y2, zz = _q.z * z2;
			float xy = _q.x * y2, xz = _q.x * z2, yz = _q.y * z2;
			float wx = _q.w * x2, wy = _q.w * y2, wz = _q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * _p.x + (xy - wz) * _p.y + (xz + wy) * _p.z,
				(xy + wz) * _p.x + (1f - (xx + zz)) * _p.y + (yz - wx) * _p.z,
				(xz - wy) * _p.x + (yz + wx) * _p.y + (1f - (xx + yy)) * _p.z);
		}

		public override bool Equals(object _other) {
			if(!(_other is Quaternion)) return false;
			Quaternion q = (Quaternion)_other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1; }
		public override string ToString() {
			return "(" + Mathf.Str(x, "F1") + ", " + Mathf.Str(y, "F1") + ", " + Mathf.Str(z, "F1") + ", " + Mathf.Str(w, "F1") + ")";
		}
	}
}
