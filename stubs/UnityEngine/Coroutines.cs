// Part of the Unity engine stand-in: coroutines and their yield instructions (run by Engine.Frame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float _seconds) { m_seconds = _seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done, m_endOfFrame;
		internal int m_readyFrame, m_endOfFrameFrame;
		internal double m_waitUntil;
		internal Coroutine m_waitFor;

		internal Coroutine(MonoBehaviour _owner, IEnumerator _routine)
		{
			m_owner = _owner;
			m_stack.Push(_routine);
		}

		internal void Stop() { m_done = true; m_stack.Clear(); }

		// Runs until the next yield and records what it waits for.
		internal void Step()
		{
			m_waitFor = null; m_endOfFrame = false; m_waitUntil = 0;
			while (!m_done)
			{
				if (m_stack.Count == 0) { m_done = true; return; }
				IEnumerator e = m_stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { Engine.Report(ex); Stop(); return; }
				if (m_done) return;
				if (!moved) { m_stack.Pop(); continue; }
				object y = e.Current;
				m_readyFrame = Time.frameCount + 1;
				if (y is IEnumerator) { m_stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) m_waitUntil = Time.s_time + ((WaitForSeconds)y).m_seconds;
				else if (y is WaitForEndOfFrame) { m_endOfFrame = true; m_endOfFrameFrame = Engine.s_beforeEndOfFrame ? Time.frameCount : Time.frameCount + 1; }
				else if (y is Coroutine) m_waitFor = (Coroutine)y;
				return;
			}
		}

		internal bool Ready
		{
			get
			{
				if (m_endOfFrame) return false;
				if (m_waitFor != null) return m_waitFor.m_done;
				return Time.frameCount >= m_readyFrame && Time.s_time + 1e-6 >= m_waitUntil;
			}
		}
	}
}
