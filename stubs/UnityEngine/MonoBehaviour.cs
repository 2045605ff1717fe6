// Part of the Unity engine stand-in: MonoBehaviour (coroutines; its lifecycle is run by Engine).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;
		internal int m_createdFrame;

		public Coroutine StartCoroutine(IEnumerator _routine)
		{
			if (_routine == null) throw new NullReferenceException("routine is null");
			if (m_destroyed || !m_gameObject.activeInHierarchy)
			{
				// Goes straight to standard error; Unity reports this as an error through its own
				// log.
				Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, _routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopAllCoroutines() { foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.m_owner == this) c.Stop(); }
	}
}
