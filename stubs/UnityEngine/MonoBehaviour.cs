// Part of the Unity engine stand-in: MonoBehaviour (coroutines, Invoke; its lifecycle is run by Engine).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;
		internal int m_createdFrame;
		public bool useGUILayout = true;

		public static void print(object _message) { Console.WriteLine(_message); }

		public Coroutine StartCoroutine(IEnumerator _routine) { return StartCoroutine(_routine, null); }
		public Coroutine StartCoroutine(string _methodName) { return StartCoroutine(_methodName, null); }
		public Coroutine StartCoroutine(string _methodName, object _value)
		{
			var m = Engine.FindMethod(GetType(), _methodName, _value == null ? -1 : 1);
			if (m == null) throw new MissingMethodException(GetType().Name, _methodName);
			var e = (IEnumerator)Engine.Invoke(this, m, _value);
			return e == null ? null : StartCoroutine(e, _methodName);
		}
		Coroutine StartCoroutine(IEnumerator _routine, string _methodName)
		{
			if (_routine == null) throw new NullReferenceException("routine is null");
			if (m_destroyed || !m_gameObject.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, _routine, _methodName);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(IEnumerator _routine) { foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.m_owner == this && c.m_routine == _routine) c.Stop(); }
		public void StopCoroutine(Coroutine _routine) { if (_routine != null && _routine.m_owner == this) _routine.Stop(); }
		public void StopCoroutine(string _methodName) { foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.m_owner == this && c.m_methodName == _methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.m_owner == this) c.Stop(); }

		public void Invoke(string _methodName, float _time) { InvokeRepeating(_methodName, _time, -1f); }
		public void InvokeRepeating(string _methodName, float _time, float _repeatRate)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = _methodName, due = Time.s_time + _time, rate = _repeatRate });
		}
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string _methodName) { Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == _methodName); }
		public bool IsInvoking() { return Engine.invokes.Exists(i => i.owner == (object)this); }
		public bool IsInvoking(string _methodName) { return Engine.invokes.Exists(i => i.owner == (object)this && i.method == _methodName); }
	}
}
