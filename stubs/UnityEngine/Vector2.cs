// Part of the Unity engine stand-in: UnityEngine.Vector2.
using System;

namespace UnityEngine {
	/// <summary>
	/// Unlike Unity's Vector2, this stub defines no == operator, so == on two values does not
	/// compile.
	/// </summary>
	public struct Vector2 {
		public float x, y;

		public Vector2(float _x, float _y) { x = _x; y = _y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }

		public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
		public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
		public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }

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
