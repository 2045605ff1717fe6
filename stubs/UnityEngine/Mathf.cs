// Part of the Unity engine stand-in: UnityEngine.Mathf.
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;
		public const float Epsilon = float.Epsilon;

		public static float Sin(float _f) { return (float)Math.Sin(_f); }
		public static float Cos(float _f) { return (float)Math.Cos(_f); }
		public static float Tan(float _f) { return (float)Math.Tan(_f); }
		public static float Acos(float _f) { return (float)Math.Acos(_f); }
		public static float Atan2(float _y, float _x) { return (float)Math.Atan2(_y, _x); }
		public static float Sqrt(float _f) { return (float)Math.Sqrt(_f); }
		public static float Abs(float _f) { return Math.Abs(_f); }
		public static int Abs(int _v) { return Math.Abs(_v); }
		public static float Floor(float _f) { return (float)Math.Floor(_f); }
		public static float Round(float _f) { return (float)Math.Round(_f); }
		public static int FloorToInt(float _f) { return (int)Math.Floor(_f); }
		public static int CeilToInt(float _f) { return (int)Math.Ceiling(_f); }
		public static int RoundToInt(float _f) { return (int)Math.Round(_f); }
		public static float Sign(float _f) { return _f >= 0f ? 1f : -1f; }

		public static float Min(float _a, float _b) { return _a < _b ? _a : _b; }
		public static float Max(float _a, float _b) { return _a > _b ? _a : _b; }
		public static int Max(int _a, int _b) { return _a > _b ? _a : _b; }

		public static float Clamp(float _v, float _min, float _max) { return _v < _min ? _min : (_v > _max ? _max : _v); }
		public static int Clamp(int _v, int _min, int _max) { return _v < _min ? _min : (_v > _max ? _max : _v); }
		public static float Clamp01(float _v) { return _v < 0f ? 0f : (_v > 1f ? 1f : _v); }

		public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }
		/// <summary>
		/// The result is not clamped to 0..length afterwards as in Unity's Repeat, so float
		/// rounding can leave it slightly outside that range.
		/// </summary>
		public static float Repeat(float _t, float _length) { return _t - Floor(_t / _length) * _length; }
		public static float PingPong(float _t, float _length) {
			_t = Repeat(_t, _length * 2f);
			return _length - Abs(_t - _length);
		}
		public static float MoveTowards(float _current, float _target, float _maxDelta) {
			if(Abs(_target - _current) <= _maxDelta) return _target;
			return _current + Sign(_target - _current) * _maxDelta;
		}
		public static bool Approximately(float _a, float _b) {
			return Abs(_b - _a) < Max(1E-06f * Max(Abs(_a), Abs(_b)), Epsilon * 8f);
		}

		// Formats like Unity's runtime: invariant culture, and no sign on a value that rounds to zero ("0.0", not "-0.0").
		internal static string Str(float _f, string _format) {
			string s = _f.ToString(_format, System.Globalization.CultureInfo.InvariantCulture);
			return s[0] == '-' && s.Trim('-', '0', '.') == "" ? s.Substring(1) : s;
		}
	}
}
