// Stand-in for UniSpline's Ease helper: Ease.Easing curves and EaseByType(easing, start, end, t) for t in 0..1.
using System;

public static class Ease
{
	public enum Easing { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInCubic, EaseOutCubic, EaseInOutCubic, EaseInSine, EaseOutSine, EaseInOutSine }

	public static float EaseByType(Easing _easing, float _start, float _end, float _t)
	{
		if (_t < 0f) _t = 0f; else if (_t > 1f) _t = 1f;
		if (_easing == Easing.Linear) return _start + (_end - _start) * _t;
		int family = ((int)_easing - 1) / 3, kind = ((int)_easing - 1) % 3;
		float f = kind == 0 ? In(family, _t) : kind == 1 ? 1f - In(family, 1f - _t)
			: _t < 0.5f ? In(family, 2f * _t) / 2f : 1f - In(family, 2f - 2f * _t) / 2f;
		return _start + (_end - _start) * f;
	}

	static float In(int _family, float _t)
	{
		if (_family == 0) return _t * _t;
		if (_family == 1) return _t * _t * _t;
		return 1f - (float)Math.Cos(_t * Math.PI / 2);
	}
}
