// Shared by the SDK stand-ins (UnityHTTP, FuseBoxx, Fyber, Billing): answers that the real SDKs deliver later on the
// main thread. A hidden MonoBehaviour runs queued callbacks from the player loop, never in the frame they were queued.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkDispatcher : MonoBehaviour
{
	static SdkDispatcher s_instance;
	static readonly List<KeyValuePair<int, Action>> s_queue = new List<KeyValuePair<int, Action>>();
	static int s_generation;

	static SdkDispatcher() { Engine.onReset += () => { lock (s_queue) s_queue.Clear(); s_instance = null; s_generation++; }; }

	// Changes on each Engine.Reset, so answers to calls made before a reset are dropped.
	public static int generation { get { return s_generation; } }

	public static void Post(Action _action) { Post(_action, s_generation); }

	public static void Post(Action _action, int _generation)
	{
		lock (s_queue)
		{
			if (_generation != s_generation) return;
			s_queue.Add(new KeyValuePair<int, Action>(Time.frameCount, _action));
		}
	}

	// Creates the dispatcher from the main thread (a worker thread only queues).
	public static void Ensure()
	{
		if (s_instance != null) return;
		var go = new GameObject("SdkDispatcher");
		s_instance = go.AddComponent<SdkDispatcher>();
	}

	public static void PostLater(Action _action) { Ensure(); Post(_action); }

	void Update()
	{
		var due = new List<Action>();
		lock (s_queue)
		{
			for (int i = 0; i < s_queue.Count; i++)
				if (s_queue[i].Key < Time.frameCount) { due.Add(s_queue[i].Value); s_queue.RemoveAt(i--); }
		}
		foreach (Action a in due)
			try { a(); } catch (Exception e) { Engine.Report(e); }
	}
}
