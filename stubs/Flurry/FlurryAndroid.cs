// Stand-in for Prime31's FlurryAndroid analytics plugin: keeps the session key and the logged events.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	public class LoggedEvent
	{
		public string eventName;
		public Dictionary<string, string> parameters;
	}

	public static string apiKey;
	public static readonly List<LoggedEvent> events = new List<LoggedEvent>();

	static FlurryAndroid() { Engine.onReset += () => { apiKey = null; events.Clear(); }; }

	/// <summary>
	/// Only the key is kept; the three flags, which the plugin passes on to Flurry, are ignored.
	/// </summary>
	public static void onStartSession(string _apiKey, bool _initializeAds, bool _enableTestAds, bool _enableErrorReporting) { apiKey = _apiKey; }

	public static void logEvent(string _eventName) { events.Add(new LoggedEvent { eventName = _eventName }); }

	public static void logEvent(string _eventName, Dictionary<string, string> _parameters)
	{
		events.Add(new LoggedEvent { eventName = _eventName, parameters = _parameters == null ? null : new Dictionary<string, string>(_parameters) });
	}
}
