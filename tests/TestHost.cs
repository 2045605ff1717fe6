using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part for a test: a clean engine, a fresh save folder, the prefab views and, when asked, the scene's
/// Blackboard (with its AdsConfig, AnalyticsConfig and Fader).
/// </summary>
public static class TestHost
{
	public static void Reset()
	{
		Engine.Reset();
		Debug.writeToConsole = false;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "racing-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		Views.Register();
	}

	public static Blackboard NewBlackboard()
	{
		GameObject go = new GameObject("Blackboard");
		go.AddComponent<AdsConfig>();
		go.AddComponent<AnalyticsConfig>();
		Blackboard board = go.AddComponent<Blackboard>();
		board.fader = go.AddComponent<Fader>();
		return board;
	}

	/// <summary>Ticks frames until the condition holds (HTTP answers arrive on a later frame); false on time-out.</summary>
	public static bool FramesUntil(Func<bool> _done, float _seconds = 10f)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(_seconds);
		while (!_done())
		{
			if (DateTime.UtcNow > end) return false;
			Engine.Frame();
			System.Threading.Thread.Sleep(2);
		}
		return true;
	}
}
