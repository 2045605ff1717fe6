// Stand-in for the Facebook Android SDK as FacebookAndroidImpl reaches it: the session (opened on a later frame for
// the account signed in on the device, with a token the Graph stand-in issues and kept until closed, as the real
// SDK caches it) and the web dialogs (kept so a run can read them back). Its first use starts the Graph stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookSdk
{
	/// <summary>The Graph user id signed in on the device; null: the Graph's first user.</summary>
	public static string deviceAccount;
	public static string accessToken;
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> dialogs = new List<KeyValuePair<string, Dictionary<string, string>>>();

	static FacebookSdk() { FacebookGraph.Start(); Engine.onReset += () => { deviceAccount = accessToken = null; dialogs.Clear(); }; }

	public static bool IsSessionOpened() { return accessToken != null; }

	/// <summary>A cached token opens the session again without asking the Graph.</summary>
	public static void OpenSession(Action<string> _onOpened, Action<string> _onFailed)
	{
		SdkDispatcher.PostLater(() =>
		{
			if (accessToken == null)
				accessToken = FacebookGraph.IssueToken(deviceAccount ?? (FacebookGraph.users.Count > 0 ? FacebookGraph.users[0].id : null));
			if (accessToken != null) _onOpened(accessToken);
			else _onFailed("No Facebook account on this device");
		});
	}

	public static void CloseAndClearTokenInformation() { accessToken = null; }

	public static void ShowDialog(string _type, Dictionary<string, string> _parameters)
	{
		dialogs.Add(new KeyValuePair<string, Dictionary<string, string>>(_type, new Dictionary<string, string>(_parameters ?? new Dictionary<string, string>())));
	}
}
