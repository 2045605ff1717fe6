// Stand-in for the FuseBoxx (Fuse Powered) SDK's FuseAPI: sessions, game configuration, ad zones and events.
// StartSession answers on a later frame; everything it is asked is kept for read-back.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FuseAPI : MonoBehaviour
{
	public class LoggedEvent
	{
		public string name, paramName, paramValue;
		public Hashtable variables;
	}

	public static event Action GameConfigurationReceived;
	public static event Action<int> SessionLoginError;
	public static event Action<int, int> GameDataError;

	public const int LoginErrorInvalidKey = 3;
	public static Dictionary<string, string> gameConfig = new Dictionary<string, string>();
	public static string sessionKey;
	public static int sessionsStarted;
	public static bool sessionStarted;
	public static readonly List<string> preloadedAds = new List<string>();   // null = the default zone
	public static readonly List<string> shownAds = new List<string>();
	public static readonly List<LoggedEvent> events = new List<LoggedEvent>();

	static FuseAPI() { Engine.onReset += Clear; }

	static void Clear()
	{
		GameConfigurationReceived = null; SessionLoginError = null; GameDataError = null;
		gameConfig = new Dictionary<string, string>();
		sessionKey = null; sessionsStarted = 0; sessionStarted = false;
		preloadedAds.Clear(); shownAds.Clear(); events.Clear();
	}

	// An empty key is refused with a login error; any other starts the session and delivers the configuration.
	public static void StartSession(string _gameId)
	{
		sessionKey = _gameId;
		sessionsStarted++;
		SdkDispatcher.PostLater(() =>
		{
			if (string.IsNullOrEmpty(_gameId))
			{
				if (SessionLoginError != null) SessionLoginError(LoginErrorInvalidKey);
				return;
			}
			sessionStarted = true;
			if (GameConfigurationReceived != null) GameConfigurationReceived();
		});
	}

	public static Dictionary<string, string> GetGameConfig() { return new Dictionary<string, string>(gameConfig); }

	public static void PreLoadAd() { preloadedAds.Add(null); }
	public static void PreLoadAd(string _adZone) { preloadedAds.Add(_adZone); }
	public static void ShowAd() { shownAds.Add(null); }
	public static void ShowAd(string _adZone) { shownAds.Add(_adZone); }

	public static void RegisterEvent(string _message) { events.Add(new LoggedEvent { name = _message }); }
	public static void RegisterEvent(string _message, Hashtable _values) { events.Add(new LoggedEvent { name = _message, variables = _values }); }
	public static void RegisterEvent(string _name, string _paramName, string _paramValue, Hashtable _variables)
	{
		events.Add(new LoggedEvent { name = _name, paramName = _paramName, paramValue = _paramValue, variables = _variables });
	}
}
