// Part of the Unity engine stand-in: UnityEngine.AnimationCurve and Keyframe (Hermite segments as Unity evaluates them).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Keyframe {
		public float time, value, inTangent, outTangent;
		public int tangentMode;

		public Keyframe(float _time, float _value) { time = _time; value = _value; inTangent = 0f; outTangent = 0f; tangentMode = 0; }
		public Keyframe(float _time, float _value, float _inTangent, float _outTangent) {
			time = _time; value = _value; inTangent = _inTangent; outTangent = _outTangent; tangentMode = 0;
		}
	}

	[Serializable]
	public class AnimationCurve {
		List<Keyframe> m_Keys = new List<Keyframe>();
		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] _keys) { keys = _keys; }

		public Keyframe[] keys {
			get { return m_Keys.ToArray(); }
			set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
		public int length { get { return m_Keys.Count; } }
		public Keyframe this[int _index] { get { return m_Keys[_index]; } }

		/// <summary>Adds a key and gives it a smooth tangent from its neighbours' slopes; returns its index, or -1 when a key already has that time.</summary>
		public int AddKey(float _time, float _value) {
			int i = AddKey(new Keyframe(_time, _value));
			if(i >= 0) SmoothTangents(i, 0f);
			return i;
		}
		public int AddKey(Keyframe _key) {
			int i = 0;
			while(i < m_Keys.Count && m_Keys[i].time < _key.time) i++;
			if(i < m_Keys.Count && m_Keys[i].time == _key.time) return -1;
			m_Keys.Insert(i, _key);
			return i;
		}
		public int MoveKey(int _index, Keyframe _key) {
			m_Keys.RemoveAt(_index);
			int i = AddKey(_key);
			return i;
		}
		public void RemoveKey(int _index) { m_Keys.RemoveAt(_index); }

		public void SmoothTangents(int _index, float _weight) {
			if(m_Keys.Count < 2) return;
			Keyframe k = m_Keys[_index];
			float m;
			if(_index == 0) m = Slope(m_Keys[0], m_Keys[1]);
			else if(_index == m_Keys.Count - 1) m = Slope(m_Keys[_index - 1], k);
			else m = (1f + _weight) * 0.5f * Slope(m_Keys[_index - 1], k) + (1f - _weight) * 0.5f * Slope(k, m_Keys[_index + 1]);
			k.inTangent = k.outTangent = m;
			m_Keys[_index] = k;
		}
		static float Slope(Keyframe _a, Keyframe _b) {
			float dx = _b.time - _a.time;
			return Math.Abs(dx) < 1E-04f ? 0f : (_b.value - _a.value) / dx;
		}

		public float Evaluate(float _time) {
			int n = m_Keys.Count;
			if(n == 0) return 0f;
			if(n == 1) return m_Keys[0].value;
			float first = m_Keys[0].time, last = m_Keys[n - 1].time, span = last - first;
			if(_time < first) _time = Wrap(preWrapMode, _time, first, span);
			else if(_time > last) _time = Wrap(postWrapMode, _time, first, span);
			if(_time <= first) return m_Keys[0].value;
			if(_time >= last) return m_Keys[n - 1].value;
			int i = 1;
			while(m_Keys[i].time < _time) i++;
			Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
			float dt = k1.time - k0.time;
			float t = (_time - k0.time) / dt;
			float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
			if(float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;
			float t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (t3 - t2) * m1 + (-2f * t3 + 3f * t2) * k1.value;
		}
		static float Wrap(WrapMode _mode, float _time, float _first, float _span) {
			if(_span <= 0f) return _first;
			if(_mode == WrapMode.Loop) return _first + Mathf.Repeat(_time - _first, _span);
			if(_mode == WrapMode.PingPong) return _first + Mathf.PingPong(_time - _first, _span);
			return _time;
		}

		public static AnimationCurve Linear(float _timeStart, float _valueStart, float _timeEnd, float _valueEnd) {
			float s = (_valueEnd - _valueStart) / (_timeEnd - _timeStart);
			return new AnimationCurve(new Keyframe(_timeStart, _valueStart, 0f, s), new Keyframe(_timeEnd, _valueEnd, s, 0f));
		}
		public static AnimationCurve EaseInOut(float _timeStart, float _valueStart, float _timeEnd, float _valueEnd) {
			return new AnimationCurve(new Keyframe(_timeStart, _valueStart, 0f, 0f), new Keyframe(_timeEnd, _valueEnd, 0f, 0f));
		}
	}
}
