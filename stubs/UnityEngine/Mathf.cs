// Part of the Unity engine stand-in: UnityEngine.Mathf.
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;
		public const float Epsilon = float.Epsilon;

		public static float Sin(float _f) { return (float)Math.Sin(_f); }
		public static float Cos(float _f) { return (float)Math.Cos(_f); }
		public static float Tan(float _f) { return (float)Math.Tan(_f); }
		public static float Asin(float _f) { return (float)Math.Asin(_f); }
		public static float Acos(float _f) { return (float)Math.Acos(_f); }
		public static float Atan(float _f) { return (float)Math.Atan(_f); }
		public static float Atan2(float _y, float _x) { return (float)Math.Atan2(_y, _x); }
		public static float Sqrt(float _f) { return (float)Math.Sqrt(_f); }
		public static float Abs(float _f) { return Math.Abs(_f); }
		public static int Abs(int _v) { return Math.Abs(_v); }
		public static float Pow(float _f, float _p) { return (float)Math.Pow(_f, _p); }
		public static float Exp(float _p) { return (float)Math.Exp(_p); }
		public static float Log(float _f) { return (float)Math.Log(_f); }
		public static float Log(float _f, float _p) { return (float)Math.Log(_f, _p); }
		public static float Log10(float _f) { return (float)Math.Log10(_f); }
		public static float Floor(float _f) { return (float)Math.Floor(_f); }
		public static float Ceil(float _f) { return (float)Math.Ceiling(_f); }
		public static float Round(float _f) { return (float)Math.Round(_f); }
		public static int FloorToInt(float _f) { return (int)Math.Floor(_f); }
		public static int CeilToInt(float _f) { return (int)Math.Ceiling(_f); }
		public static int RoundToInt(float _f) { return (int)Math.Round(_f); }
		public static float Sign(float _f) { return _f >= 0f ? 1f : -1f; }

		public static float Min(float _a, float _b) { return _a < _b ? _a : _b; }
		public static int Min(int _a, int _b) { return _a < _b ? _a : _b; }
		public static float Max(float _a, float _b) { return _a > _b ? _a : _b; }
		public static int Max(int _a, int _b) { return _a > _b ? _a : _b; }
		public static float Min(params float[] _values) {
			if(_values.Length == 0) return 0f;
			float m = _values[0];
			for(int i = 1; i < _values.Length; i++) if(_values[i] < m) m = _values[i];
			return m;
		}
		public static int Min(params int[] _values) {
			if(_values.Length == 0) return 0;
			int m = _values[0];
			for(int i = 1; i < _values.Length; i++) if(_values[i] < m) m = _values[i];
			return m;
		}
		public static float Max(params float[] _values) {
			if(_values.Length == 0) return 0f;
			float m = _values[0];
			for(int i = 1; i < _values.Length; i++) if(_values[i] > m) m = _values[i];
			return m;
		}
		public static int Max(params int[] _values) {
			if(_values.Length == 0) return 0;
			int m = _values[0];
			for(int i = 1; i < _values.Length; i++) if(_values[i] > m) m = _values[i];
			return m;
		}

		public static float Clamp(float _v, float _min, float _max) { return _v < _min ? _min : (_v > _max ? _max : _v); }
		public static int Clamp(int _v, int _min, int _max) { return _v < _min ? _min : (_v > _max ? _max : _v); }
		public static float Clamp01(float _v) { return _v < 0f ? 0f : (_v > 1f ? 1f : _v); }

		public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }
		public static float LerpAngle(float _a, float _b, float _t) {
			float d = Repeat(_b - _a, 360f);
			if(d > 180f) d -= 360f;
			return _a + d * Clamp01(_t);
		}
		public static float InverseLerp(float _a, float _b, float _value) {
			return _a != _b ? Clamp01((_value - _a) / (_b - _a)) : 0f;
		}
		public static float SmoothStep(float _from, float _to, float _t) {
			_t = Clamp01(_t);
			_t = -2f * _t * _t * _t + 3f * _t * _t;
			return _to * _t + _from * (1f - _t);
		}
		public static float Repeat(float _t, float _length) { return _t - Floor(_t / _length) * _length; }
		public static float PingPong(float _t, float _length) {
			_t = Repeat(_t, _length * 2f);
			return _length - Abs(_t - _length);
		}
		public static float DeltaAngle(float _current, float _target) {
			float d = Repeat(_target - _current, 360f);
			if(d > 180f) d -= 360f;
			return d;
		}
		public static float MoveTowards(float _current, float _target, float _maxDelta) {
			if(Abs(_target - _current) <= _maxDelta) return _target;
			return _current + Sign(_target - _current) * _maxDelta;
		}
		public static float MoveTowardsAngle(float _current, float _target, float _maxDelta) {
			return MoveTowards(_current, _current + DeltaAngle(_current, _target), _maxDelta);
		}
		public static bool Approximately(float _a, float _b) {
			return Abs(_b - _a) < Max(1E-06f * Max(Abs(_a), Abs(_b)), Epsilon * 8f);
		}

		public static float SmoothDamp(float _current, float _target, ref float _velocity, float _smoothTime) {
			return SmoothDamp(_current, _target, ref _velocity, _smoothTime, Infinity, Time.deltaTime);
		}
		public static float SmoothDamp(float _current, float _target, ref float _velocity, float _smoothTime, float _maxSpeed) {
			return SmoothDamp(_current, _target, ref _velocity, _smoothTime, _maxSpeed, Time.deltaTime);
		}
		public static float SmoothDamp(float _current, float _target, ref float _velocity, float _smoothTime, float _maxSpeed, float _deltaTime) {
			_smoothTime = Max(0.0001f, _smoothTime);
			float omega = 2f / _smoothTime, k = omega * _deltaTime;
			float exp = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
			float original = _target;
			float maxChange = _maxSpeed * _smoothTime;
			float change = Clamp(_current - _target, -maxChange, maxChange);
			_target = _current - change;
			float temp = (_velocity + omega * change) * _deltaTime;
			_velocity = (_velocity - omega * temp) * exp;
			float output = _target + (change + temp) * exp;
			if(original - _current > 0f == output > original) {
				output = original;
				_velocity = (output - original) / _deltaTime;
			}
			return output;
		}
		// Formats like Unity's runtime: invariant culture, and no sign on a value that rounds to zero ("0.0", not "-0.0").
		internal static string Str(float _f, string _format) {
			string s = _f.ToString(_format, System.Globalization.CultureInfo.InvariantCulture);
			return s[0] == '-' && s.Trim('-', '0', '.') == "" ? s.Substring(1) : s;
		}
		public static float SmoothDampAngle(float _current, float _target, ref float _velocity, float _smoothTime) {
			return SmoothDamp(_current, _current + DeltaAngle(_current, _target), ref _velocity, _smoothTime, Infinity, Time.deltaTime);
		}
	}
}
