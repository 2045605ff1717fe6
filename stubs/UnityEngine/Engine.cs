// Part of the Unity engine stand-in: the player loop the host drives (Engine.Frame, Frames, Reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static bool s_beforeEndOfFrame;

		/// <summary>Called at the end of Reset so other stand-ins clear their statics.</summary>
		public static event Action onReset;
		/// <summary>Exceptions thrown by game callbacks (logged and swallowed as Unity does).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		internal const int Awake = 0, Start = 1, Update = 2, FixedUpdate = 3, LateUpdate = 4, OnGUI = 5, OnEnable = 6, OnDisable = 7, OnDestroy = 8;
		static readonly string[] s_names = { "Awake", "Start", "Update", "FixedUpdate", "LateUpdate", "OnGUI", "OnEnable", "OnDisable", "OnDestroy" };
		static readonly Dictionary<Type, MethodInfo[]> s_methods = new Dictionary<Type, MethodInfo[]>();

		public static void Frames(int _count, float _deltaTime = 1f / 60f) { for (int i = 0; i < _count; i++) Frame(_deltaTime); }

		public static void Frame(float _deltaTime = 1f / 60f)
		{
			Time.BeginFrame(_deltaTime);
			s_beforeEndOfFrame = true;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.m_started && b.m_awoken && b.m_createdFrame < Time.frameCount && Runs(b))
				{
					b.m_started = true;
					var r = Call(b, Start) as IEnumerator;
					if (r != null) b.StartCoroutine(r);
				}
			if (Time.fixedDeltaTime > 0f)
			{
				Time.s_inFixedUpdate = true;
				// Runs every fixed step the delta covers, with no cap; Unity limits this catch-up
				// to Time.maximumDeltaTime per frame.
				while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-6)
				{
					Time.s_fixedTime += Time.fixedDeltaTime;
					Pass(FixedUpdate);
				}
				Time.s_inFixedUpdate = false;
			}
			Pass(Update);
			foreach (Coroutine c in coroutines.ToArray()) if (!c.m_done && c.Ready) c.Step();
			Pass(LateUpdate);
			// Called once per frame here; Unity calls OnGUI several times per frame, at least once
			// for layout and once for repaint.
			Pass(OnGUI);
			s_beforeEndOfFrame = false;
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.m_done && c.m_endOfFrame && c.m_endOfFrameFrame <= Time.frameCount) { c.m_endOfFrame = false; c.Step(); }
			coroutines.RemoveAll(c => c.m_done);
			foreach (var d in destroyQueue.ToArray())
				if (d.Value <= Time.s_time + 1e-6) { destroyQueue.Remove(d); DestroyNow(d.Key); }
		}

		/// <summary>Destroys every object and clears Time, Resources and (through onReset) the other stand-ins.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.m_parent == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear();
			s_beforeEndOfFrame = false;
			Time.Reset();
			Resources.Clear();
			if (onReset != null) onReset();
			exceptions.Clear();
		}

		static bool Runs(MonoBehaviour _b) { return !_b.m_destroyed && _b.m_enabled && _b.m_gameObject.activeInHierarchy; }
		static void Pass(int _method) { foreach (MonoBehaviour b in behaviours.ToArray()) if (b.m_started && Runs(b)) Call(b, _method); }

		internal static void Awaken(MonoBehaviour _b)
		{
			_b.m_awoken = true;
			Call(_b, Awake);
			if (Runs(_b)) Call(_b, OnEnable);
		}

		// The GameObject's activeInHierarchy changed to _on: Awake/OnEnable or OnDisable down the hierarchy.
		internal static void Propagate(GameObject _go, bool _on)
		{
			foreach (Component c in _go.m_components.ToArray())
			{
				var b = c as MonoBehaviour;
				if (b == null || b.m_destroyed) continue;
				if (_on) { if (!b.m_awoken) Awaken(b); else if (b.m_enabled) Call(b, OnEnable); }
				else { if (b.m_awoken && b.m_enabled) Call(b, OnDisable); b.StopAllCoroutines(); }
			}
			foreach (Transform child in _go.transform.m_children.ToArray())
				if (child.gameObject.m_active) Propagate(child.gameObject, _on);
		}

		internal static void DestroyNow(Object _obj)
		{
			if ((object)_obj == null || _obj.m_destroyed) return;
			if (_obj is Transform) { Report(new InvalidOperationException("Destroying the transform component is not permitted.")); return; }
			var go = _obj as GameObject;
			if (go != null)
			{
				DestroyTree(go, go.activeInHierarchy);
				if (go.transform.m_parent != null) { go.transform.m_parent.m_children.Remove(go.transform); go.transform.m_parent = null; }
			}
			else if (_obj is Component) { DestroyComponent((Component)_obj, ((Component)_obj).gameObject.activeInHierarchy); ((Component)_obj).gameObject.m_components.Remove((Component)_obj); }
			else _obj.m_destroyed = true;
		}

		static void DestroyTree(GameObject _go, bool _active)
		{
			foreach (Component c in _go.m_components.ToArray()) DestroyComponent(c, _active);
			foreach (Transform child in _go.transform.m_children.ToArray()) DestroyTree(child.gameObject, _active && child.gameObject.m_active);
			_go.m_destroyed = true;
			objects.Remove(_go);
		}

		static void DestroyComponent(Component _c, bool _active)
		{
			if (_c.m_destroyed) return;
			var b = _c as MonoBehaviour;
			if (b != null)
			{
				if (_active && b.m_awoken && b.m_enabled) Call(b, OnDisable);
				if (b.m_awoken) Call(b, OnDestroy);
				b.StopAllCoroutines();
				behaviours.Remove(b);
			}
			_c.m_destroyed = true;
		}

		internal static object Call(MonoBehaviour _b, int _method)
		{
			MethodInfo[] ms;
			Type t = _b.GetType();
			if (!s_methods.TryGetValue(t, out ms))
			{
				ms = new MethodInfo[s_names.Length];
				for (int i = 0; i < ms.Length; i++)
				{
					MethodInfo m = FindMethod(t, s_names[i], 0);
					ms[i] = m != null && m.GetParameters().Length == 0 ? m : null;
				}
				s_methods[t] = ms;
			}
			return ms[_method] == null ? null : Invoke(_b, ms[_method], null);
		}

		internal static MethodInfo FindMethod(Type _type, string _name, int _args)
		{
			MethodInfo any = null;
			for (Type t = _type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != _name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == _args || (_args < 0 && n == 0)) return m;
					if (n <= 1 && any == null) any = m;
				}
			return any;
		}

		internal static object Invoke(object _target, MethodInfo _m, object _value)
		{
			try { return _m.Invoke(_target, _m.GetParameters().Length == 0 ? null : new[] { _value }); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
		}

		internal static void Send(Component _c, string _method, object _value)
		{
			if (!(_c is MonoBehaviour) || _c.m_destroyed) return;
			MethodInfo m = FindMethod(_c.GetType(), _method, _value == null ? 0 : 1);
			// When no method matches, nothing happens and nothing is logged; Unity's SendMessage
			// with its default RequireReceiver option logs an error when no receiver is found.
			if (m != null) Invoke(_c, m, _value);
		}

		internal static void Report(Exception _e)
		{
			exceptions.Add(_e);
			Console.Error.WriteLine(_e);
		}
	}
}
