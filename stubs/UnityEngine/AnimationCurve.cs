// Part of the Unity engine stand-in: UnityEngine.AnimationCurve and Keyframe (Hermite segments as Unity evaluates them).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Has no inWeight, outWeight or weightedMode, so unlike Unity, where tangents can be weighted,
	/// every segment here is evaluated as an unweighted Hermite curve.
	/// </summary>
	public struct Keyframe {
		public float time, value, inTangent, outTangent;
		public int tangentMode;

		public Keyframe(float _time, float _value) { time = _time; value = _value; inTangent = 0f; outTangent = 0f; tangentMode = 0; }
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
	}
}
