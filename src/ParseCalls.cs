using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game server (Parse) calls of the online matches, through its REST API. The address, application
/// id and REST key point at the server of parse/ on this machine.
/// </summary>
public class ParseCalls
{
	public static string serverURL = "http://127.0.0.1:1337/parse";
	public static string applicationId = "racing-app";
	public static string restKey = "racing-rest";
	
	/// <summary>
	/// The Java class of the push plugin that tells whether the app was opened from a notification.
	/// </summary>
	public const string pushJavaClass = "com.parse.unity.PushLaunch";
	
	/// <summary>
	/// True when the app was opened from a push notification; false when the device does not say so
	/// or has no push plugin.
	/// </summary>
	public static bool AppLaunchedFromPush()
	{
		try
		{
			using(AndroidJavaClass push = new AndroidJavaClass(pushJavaClass))
			{
				return push.CallStatic<bool>("wasLaunchedFromPush");
			}
		}
		catch(AndroidJavaException)
		{
			return false;
		}
	}
	
	public static void CreateUser(string _userData, Action<User> _onUserCreated, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	public static void GetUser(string _objectId, Action<User> _onUser, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	public static void GetUserMatches(string _userId, Action<List<Match>> _onMatches, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	public static void GetRandomOpponent(User _user, List<Match> _currentMatches, Action<User> _onOpponent, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	public static void CreateMatch(User _opponent, Action<Match> _onMatchCreated, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	public static void SubscribeToChannel(string _channel, Action _onSubscribed, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	/// <summary>
	/// Answers null when no user has that Facebook id.
	/// </summary>
	public static void GetUserWithFacebookId(string _facebookId, Action<User> _onUser, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	public static void SetUserFacebookId(User _user, string _facebookId, Action<User> _onUserUpdated, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	public static void UpdateMatch(Match _match, Action<Match> _onMatchUpdated, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	/// <summary>
	/// Saves a match whose opponent is not known yet, for a later random opponent to take.
	/// </summary>
	public static void UploadPendingMatch(Match _match, Action<Match> _onMatchUploaded, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	public static void DeletePendingMatch(string _pendingId, Action _onDeleted, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
	
	public static void SendPushToChannel(string _channel, string _message, Action _onSent, HTTPRequest.OnRequestFailed _onFailed)
	{
		throw new NotImplementedException("Parse REST calls belong to issue 10");
	}
}
