// Stand-in for the GameAnalytics Unity SDK: GA.SettingsGA.SetKeys and GA.API.Design.NewEvent; keeps the events.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
	public class DesignEvent
	{
		public string eventName;
		public float? value;
	}

	/// <summary>
	/// Events are only kept in this list; nothing is sent to GameAnalytics.
	/// </summary>
	public static readonly List<DesignEvent> events = new List<DesignEvent>();

	static GA() { Engine.onReset += () => { events.Clear(); SettingsGA.gameKey = SettingsGA.secretKey = null; }; }

	public static class SettingsGA
	{
		public static string gameKey, secretKey;

		public static void SetKeys(string _gameKey, string _secretKey) { gameKey = _gameKey; secretKey = _secretKey; }
	}

	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string _eventName) { events.Add(new DesignEvent { eventName = _eventName }); }
			public static void NewEvent(string _eventName, float _value) { events.Add(new DesignEvent { eventName = _eventName, value = _value }); }
		}
	}
}
