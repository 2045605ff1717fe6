// Stand-in for the Fyber rewarded-video SDK: a requested video is watched to the end (or fails) on a later frame.
// By default it completes; a test sets nextVideoFails to make the next one fail.
using System;
using UnityEngine;

public static class FyberVideo
{
	public static string appId, userId;
	public static bool nextVideoFails;
	public static int requested, completed, failed;

	static FyberVideo() { Engine.onReset += () => { appId = userId = null; nextVideoFails = false; requested = completed = failed = 0; }; }

	public static void Start(string _appId, string _userId) { appId = _appId; userId = _userId; }

	public static void RequestVideo(Action _onCompleted, Action<string> _onFailed)
	{
		requested++;
		bool fail = nextVideoFails;
		nextVideoFails = false;
		SdkDispatcher.PostLater(() =>
		{
			if (fail) { failed++; if (_onFailed != null) _onFailed("No video available"); }
			else { completed++; if (_onCompleted != null) _onCompleted(); }
		});
	}
}
