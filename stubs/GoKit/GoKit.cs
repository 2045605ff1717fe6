// Stand-in for GoKit, the tween library: Go (the tween runner), GoTweenConfig, GoTween, GoTweenChain, GoTweenFlow,
// the ease curves (Penner's formulas) and update types. Tweens really run over frames on a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
	Linear, SineIn, SineOut, SineInOut, QuadIn, QuadOut, QuadInOut, CubicIn, CubicOut, CubicInOut,
	QuartIn, QuartOut, QuartInOut, QuintIn, QuintOut, QuintInOut, ExpoIn, ExpoOut, ExpoInOut,
	CircIn, CircOut, CircInOut, ElasticIn, ElasticOut, ElasticInOut, BackIn, BackOut, BackInOut,
	BounceIn, BounceOut, BounceInOut
}

public enum GoUpdateType { Update, LateUpdate, FixedUpdate, TimeScaleIndependentUpdate }
public enum GoTweenState { Running, Paused, Complete, Destroyed }
public enum GoLoopType { RestartFromBeginning, PingPong }

public class Go : MonoBehaviour
{
	public static GoUpdateType defaultUpdateType = GoUpdateType.Update;
	public static GoEaseType defaultEaseType = GoEaseType.Linear;
	static Go s_instance;
	static readonly List<AbstractGoTween> s_tweens = new List<AbstractGoTween>();

	static Go()
	{
		// Engine.onReset drops every tween and the held runner and restores both defaults; GoKit
		// itself has no such reset.
		Engine.onReset += () => { s_instance = null; s_tweens.Clear(); defaultUpdateType = GoUpdateType.Update; defaultEaseType = GoEaseType.Linear; };
	}

	/// <summary>
	/// If no runner is held, this creates a new "GoKit" object without first searching the scene
	/// for one and without marking it DontDestroyOnLoad, both of which GoKit does; Unity's null
	/// check means a destroyed runner is also replaced.
	/// </summary>
	public static Go instance
	{
		get
		{
			if (s_instance == null)
			{
				var go = new GameObject("GoKit");
				s_instance = go.AddComponent<Go>();
			}
			return s_instance;
		}
	}

	public static GoTween to(object _target, float _duration, GoTweenConfig _config)
	{
		var tween = new GoTween(_target, _duration, _config);
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractGoTween _tween)
	{
		if (!s_tweens.Contains(_tween)) s_tweens.Add(_tween);
		Go unused = instance;
	}

	public static bool removeTween(AbstractGoTween _tween) { return s_tweens.Remove(_tween); }

	void Update()
	{
		Run(GoUpdateType.Update, Time.deltaTime);
		Run(GoUpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
	}
	void LateUpdate() { Run(GoUpdateType.LateUpdate, Time.deltaTime); }
	void FixedUpdate() { Run(GoUpdateType.FixedUpdate, Time.fixedDeltaTime); }

	static void Run(GoUpdateType _type, float _dt)
	{
		foreach (AbstractGoTween t in s_tweens.ToArray())
		{
			if (t.updateType != _type || !s_tweens.Contains(t)) continue;
			try { t.Tick(_dt); } catch (Exception e) { Engine.Report(e); if (t.state == GoTweenState.Running) t.destroy(); }
			if (t.state == GoTweenState.Destroyed || (t.state == GoTweenState.Complete && t.autoRemoveOnComplete)) s_tweens.Remove(t);
		}
	}

	// Penner's easing: every curve is an "in" curve; out and in-out are its mirror images.
	public static float Ease(GoEaseType _type, float _t)
	{
		if (_type == GoEaseType.Linear) return _t;
		int family = ((int)_type - 1) / 3, kind = ((int)_type - 1) % 3;
		if (kind == 0) return EaseIn(family, _t, false);
		if (kind == 1) return 1f - EaseIn(family, 1f - _t, false);
		return _t < 0.5f ? EaseIn(family, _t * 2f, true) * 0.5f : 1f - EaseIn(family, 2f - _t * 2f, true) * 0.5f;
	}

	static float EaseIn(int _family, float _t, bool _inOut)
	{
		switch (_family)
		{
			case 0: return 1f - (float)Math.Cos(_t * Math.PI / 2);
			case 1: return _t * _t;
			case 2: return _t * _t * _t;
			case 3: return _t * _t * _t * _t;
			case 4: return _t * _t * _t * _t * _t;
			case 5: return _t <= 0f ? 0f : (float)Math.Pow(2, 10 * (_t - 1));
			case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - _t * _t));
			case 7:
				if (_t <= 0f || _t >= 1f) return _t;
				float p = _inOut ? 0.45f : 0.3f, s = p / 4f;
				return -(float)(Math.Pow(2, 10 * (_t - 1)) * Math.Sin((_t - 1 - s) * 2 * Math.PI / p));
			case 8:
				float b = _inOut ? 1.70158f * 1.525f : 1.70158f;
				return _t * _t * ((b + 1) * _t - b);
			default: return 1f - BounceOut(1f - _t);
		}
	}

	static float BounceOut(float _t)
	{
		if (_t < 1 / 2.75f) return 7.5625f * _t * _t;
		if (_t < 2 / 2.75f) { _t -= 1.5f / 2.75f; return 7.5625f * _t * _t + 0.75f; }
		if (_t < 2.5f / 2.75f) { _t -= 2.25f / 2.75f; return 7.5625f * _t * _t + 0.9375f; }
		_t -= 2.625f / 2.75f; return 7.5625f * _t * _t + 0.984375f;
	}
}

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	public float delay;
	public int iterations = 1;
	public GoLoopType loopType;
	public GoEaseType easeType = Go.defaultEaseType;
	public GoUpdateType propertyUpdateType = Go.defaultUpdateType;
	public bool isPaused;
	public Action<AbstractGoTween> onBeginHandler, onCompleteHandler;

	GoTweenConfig Prop(string _name, object _end, bool _relative) { properties.Add(new GoTweenProperty(_name, _end, _relative)); return this; }

	/// <summary>
	/// Only these six property helpers exist here, while GoKit's config also offers others, such as
	/// rotation and the generic float, vector and colour properties.
	/// </summary>
	public GoTweenConfig scale(Vector3 _end, bool _isRelative = false) { return Prop("scale", _end, _isRelative); }
	public GoTweenConfig scale(float _end, bool _isRelative = false) { return scale(new Vector3(_end, _end, _end), _isRelative); }
	public GoTweenConfig position(Vector3 _end, bool _isRelative = false) { return Prop("position", _end, _isRelative); }
	public GoTweenConfig localPosition(Vector3 _end, bool _isRelative = false) { return Prop("localPosition", _end, _isRelative); }
	public GoTweenConfig eulerAngles(Vector3 _end, bool _isRelative = false) { return Prop("eulerAngles", _end, _isRelative); }
	public GoTweenConfig localEulerAngles(Vector3 _end, bool _isRelative = false) { return Prop("localEulerAngles", _end, _isRelative); }

	public GoTweenConfig setEaseType(GoEaseType _easeType) { easeType = _easeType; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> _handler) { onCompleteHandler = _handler; return this; }
}

// One tweened member of the target, found by reflection ("scale" is a Transform's localScale).
internal class GoTweenProperty
{
	readonly string name;
	readonly object endValue;
	readonly bool relative;
	object owner, start, end;
	MemberInfo member;

	public GoTweenProperty(string _name, object _end, bool _relative) { name = _name; endValue = _end; relative = _relative; }

	public void Begin(object _target)
	{
		owner = _target;
		string n = name == "scale" ? "localScale" : name;
		member = Find(owner, n);
		if (member == null && (owner is GameObject || owner is Component)) member = Find(owner = owner is GameObject ? ((GameObject)owner).transform : ((Component)owner).transform, n);
		if (member == null) throw new ArgumentException("GoKit: " + _target.GetType().Name + " has no property " + name);
		start = Get();
		end = relative ? Lerp(start, endValue, 1f, true) : endValue;
	}

	static MemberInfo Find(object _o, string _n)
	{
		const BindingFlags f = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		return (MemberInfo)_o.GetType().GetProperty(_n, f) ?? _o.GetType().GetField(_n, f);
	}

	object Get() { return member is PropertyInfo ? ((PropertyInfo)member).GetValue(owner) : ((FieldInfo)member).GetValue(owner); }

	public void Apply(float _f)
	{
		object v = Lerp(start, end, _f, false);
		if (member is PropertyInfo) ((PropertyInfo)member).SetValue(owner, v); else ((FieldInfo)member).SetValue(owner, v);
	}

	// _add: a + b (relative end); otherwise a + (b - a) * f, unclamped so back and elastic curves overshoot.
	static object Lerp(object _a, object _b, float _f, bool _add)
	{
		if (_a is float) { float a = (float)_a, b = Convert.ToSingle(_b); return _add ? a + b : a + (b - a) * _f; }
		if (_a is int) { int a = (int)_a, b = Convert.ToInt32(_b); return _add ? a + b : (int)Math.Round(a + (b - a) * _f); }
		if (_a is Vector2) { Vector2 a = (Vector2)_a, b = (Vector2)_b; return _add ? a + b : a + (b - a) * _f; }
		if (_a is Vector3) { Vector3 a = (Vector3)_a, b = (Vector3)_b; return _add ? a + b : a + (b - a) * _f; }
		if (_a is Color) { Color a = (Color)_a, b = (Color)_b; return _add ? a + b : a + (b - a) * _f; }
		throw new ArgumentException("GoKit: cannot tween a " + _a.GetType().Name);
	}
}

public abstract class AbstractGoTween
{
	public GoTweenState state = GoTweenState.Paused;
	public float duration, delay, timeScale = 1f;
	public int iterations = 1;
	public GoLoopType loopType;
	public GoUpdateType updateType = Go.defaultUpdateType;
	public bool autoRemoveOnComplete = true;
	public bool isReversed { get; private set; }
	public float totalElapsedTime { get; internal set; }
	public float totalDuration { get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; } }
	protected Action<AbstractGoTween> onBeginHandler, onCompleteHandler;
	internal bool begun;
	int iteration = -1;

	public AbstractGoTween setOnCompleteHandler(Action<AbstractGoTween> _handler) { onCompleteHandler = _handler; return this; }

	public void play()
	{
		if (state == GoTweenState.Destroyed) return;
		if (state == GoTweenState.Complete) { restart(); return; }
		state = GoTweenState.Running;
		Go.addTween(this);
	}

	public void restart(bool _skipDelay = true)
	{
		if (state == GoTweenState.Destroyed) return;
		Reset();
		isReversed = false;
		totalElapsedTime = _skipDelay ? 0f : -delay;
		state = GoTweenState.Running;
		Go.addTween(this);
	}

	public void destroy() { state = GoTweenState.Destroyed; Go.removeTween(this); }

	internal virtual void Reset() { begun = false; iteration = -1; }

	internal virtual void Begin()
	{
		begun = true;
		if (onBeginHandler != null) onBeginHandler(this);
	}

	internal void Finish()
	{
		state = GoTweenState.Complete;
		if (onCompleteHandler != null) onCompleteHandler(this);
	}

	// Runs one frame of a tween that Go owns.
	internal void Tick(float _dt)
	{
		if (state != GoTweenState.Running) return;
		if (!IsAlive()) { destroy(); return; }
		totalElapsedTime += (isReversed ? -_dt : _dt) * timeScale;
		if (!isReversed && totalElapsedTime < 0f) return;
		if (!begun) Begin();
		bool done = isReversed ? totalElapsedTime <= 0f : totalElapsedTime >= totalDuration;
		totalElapsedTime = Math.Max(0f, Math.Min(totalElapsedTime, totalDuration));
		ApplyTotal(totalElapsedTime);
		if (done) Finish();
	}

	// Applies the tween at a time within its iterations (0..totalDuration).
	internal void ApplyTotal(float _t)
	{
		if (duration <= 0f) { ApplyLocal(0f); return; }
		int i = (int)(_t / duration);
		if (iterations >= 0) i = Math.Min(i, iterations - 1);
		float local = _t - i * duration;
		if (i != iteration)
		{
			if (iteration >= 0) NextIteration(i);
			iteration = i;
		}
		ApplyLocal(loopType == GoLoopType.PingPong && (i & 1) == 1 ? duration - local : local);
	}

	internal virtual bool IsAlive() { return true; }
	internal virtual void NextIteration(int _iteration) { }
	internal abstract void ApplyLocal(float _time);
}

public class GoTween : AbstractGoTween
{
	public object target { get; private set; }
	public GoEaseType easeType;
	readonly List<GoTweenProperty> properties;

	public GoTween(object _target, float _duration, GoTweenConfig _config, Action<AbstractGoTween> _onComplete = null)
	{
		target = _target;
		duration = _duration;
		properties = new List<GoTweenProperty>(_config.properties);
		easeType = _config.easeType;
		delay = _config.delay;
		totalElapsedTime = -delay;
		iterations = _config.iterations;
		loopType = _config.loopType;
		updateType = _config.propertyUpdateType;
		onBeginHandler = _config.onBeginHandler;
		onCompleteHandler = _onComplete ?? _config.onCompleteHandler;
		state = _config.isPaused ? GoTweenState.Paused : GoTweenState.Running;
	}

	internal override bool IsAlive() { return !(target is UnityEngine.Object) || (UnityEngine.Object)target != null; }

	internal override void Begin()
	{
		foreach (GoTweenProperty p in properties) p.Begin(target);
		base.Begin();
	}

	internal override void ApplyLocal(float _time)
	{
		if (!IsAlive()) return;
		float f = Go.Ease(easeType, duration > 0f ? _time / duration : 1f);
		foreach (GoTweenProperty p in properties) p.Apply(f);
	}
}

// Tweens on a timeline; each child starts when the timeline reaches it and completes when it passes its end.
public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	internal class Item { public float start; public AbstractGoTween tween; public bool done; }
	internal readonly List<Item> items = new List<Item>();

	protected void Add(float _start, AbstractGoTween _tween)
	{
		int i = items.Count;
		while (i > 0 && items[i - 1].start > _start) i--;
		items.Insert(i, new Item { start = _start, tween = _tween });
		duration = Math.Max(duration, _start + _tween.delay + _tween.totalDuration);
	}

	internal override void Reset()
	{
		base.Reset();
		ResetItems();
	}

	void ResetItems()
	{
		foreach (Item it in items) { it.done = false; it.tween.Reset(); it.tween.state = GoTweenState.Running; }
	}

	internal override void NextIteration(int _iteration)
	{
		ApplyLocal(duration);
		ResetItems();
	}

	internal override void ApplyLocal(float _time)
	{
		foreach (Item it in items.ToArray())
		{
			float t = _time - it.start - it.tween.delay;
			if (t < 0f || (it.done && t >= it.tween.totalDuration)) continue;
			if (!it.tween.begun) it.tween.Begin();
			it.tween.ApplyTotal(Math.Min(t, it.tween.totalDuration));
			if (t >= it.tween.totalDuration) { it.done = true; it.tween.Finish(); }
		}
	}
}

public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain append(AbstractGoTween _tween) { Add(duration, _tween); return this; }
}

public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow insert(float _startTime, AbstractGoTween _tween) { Add(_startTime, _tween); return this; }
}
