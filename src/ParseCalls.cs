using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// The game server (Parse) calls of the online matches, through its REST API. The address, application
/// id and REST key point at the server of parse/ on this machine. Players are objects of the class User;
/// a match is a Match (players as User pointers, scores as score0/score1); a match whose opponent is not
/// known yet is a PendingMatch until a random opponent has played his first turn of a copy of it.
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
		string data = _userData ?? "{}";
		Send("POST", "/classes/User", data, delegate(JObject _answer)
		{
			User user = JsonConvert.DeserializeObject<User>(data) ?? new User(null, null);
			user.objectId = (string)_answer["objectId"];
			_onUserCreated(user);
		}, _onFailed);
	}
	
	public static void GetUser(string _objectId, Action<User> _onUser, HTTPRequest.OnRequestFailed _onFailed)
	{
		Send("GET", "/classes/User/" + _objectId, null, _answer => _onUser(_answer.ToObject<User>()), _onFailed);
	}
	
	/// <summary>
	/// The user's matches, then the pending matches he uploaded that nobody has taken yet.
	/// </summary>
	public static void GetUserMatches(string _userId, Action<List<Match>> _onMatches, HTTPRequest.OnRequestFailed _onFailed)
	{
		JObject me = Pointer(_userId);
		JObject where = new JObject(new JProperty("$or", new JArray(new JObject(new JProperty("player0", me)), new JObject(new JProperty("player1", me)))));
		Find("Match", where, "&order=-updatedAt", delegate(JArray _results)
		{
			List<Match> matches = ToMatches(_results, false);
			Find("PendingMatch", new JObject(new JProperty("player0", me)), "&order=-updatedAt", delegate(JArray _pending)
			{
				foreach(Match pending in ToMatches(_pending, true))
				{
					if(!matches.Exists(m => m.pendingId == pending.pendingId))
					{
						matches.Add(pending);
					}
				}
				_onMatches(matches);
			}, _onFailed);
		}, _onFailed);
	}
	
	/// <summary>
	/// The owner of a random pending match, leaving out the user and those he already plays; with none,
	/// an empty user: the new match is then uploaded as pending.
	/// </summary>
	public static void GetRandomOpponent(User _user, List<Match> _currentMatches, Action<User> _onOpponent, HTTPRequest.OnRequestFailed _onFailed)
	{
		JArray excluded = new JArray(Pointer(_user.objectId));
		foreach(Match m in _currentMatches ?? new List<Match>())
		{
			string id = m.GetPlayer((TRN2Utils.GetAssynchPlayerIdx(m) + 1) % 2).user.objectId;
			if(!string.IsNullOrEmpty(id))
			{
				excluded.Add(Pointer(id));
			}
		}
		JObject where = new JObject(new JProperty("player0", new JObject(new JProperty("$nin", excluded))));
		Find("PendingMatch", where, "&limit=100", delegate(JArray _results)
		{
			List<Match> pending = ToMatches(_results, true);
			_onOpponent(pending.Count == 0 ? new User(null, null) : pending[UnityEngine.Random.Range(0, pending.Count)].player0.user);
		}, _onFailed);
	}
	
	/// <summary>
	/// An opponent with a pending match takes the oldest one as player 1; else a new match of the logged
	/// user against the opponent is saved. With no opponent the match stays local until uploaded.
	/// </summary>
	public static void CreateMatch(User _opponent, Action<Match> _onMatchCreated, HTTPRequest.OnRequestFailed _onFailed)
	{
		User me = Blackboard.Instance.assynchMatchInfo.user;
		Match match = new Match();
		match.player0.user = me;
		if(string.IsNullOrEmpty(_opponent.objectId))
		{
			_onMatchCreated(match);
			return;
		}
		Find("PendingMatch", new JObject(new JProperty("player0", Pointer(_opponent.objectId))), "&order=createdAt&limit=1", delegate(JArray _results)
		{
			if(_results.Count > 0)
			{
				match = ToMatches(_results, true)[0];
				match.player1.user = me;
			}
			else
			{
				match.player1.user = _opponent;
			}
			UpdateMatch(match, _onMatchCreated, _onFailed);
		}, _onFailed);
	}
	
	/// <summary>
	/// Subscribes this device's installation. No push service runs here, so the installation id also
	/// stands for the device token.
	/// </summary>
	public static void SubscribeToChannel(string _channel, Action _onSubscribed, HTTPRequest.OnRequestFailed _onFailed)
	{
		string installationId = PlayerPrefs.GetString(installationIdKey);
		if(string.IsNullOrEmpty(installationId))
		{
			installationId = Guid.NewGuid().ToString();
			PlayerPrefs.SetString(installationIdKey, installationId);
			PlayerPrefs.Save();
		}
		JObject body = new JObject(new JProperty("deviceType", "android"), new JProperty("installationId", installationId), new JProperty("deviceToken", installationId),
			new JProperty("channels", new JObject(new JProperty("__op", "AddUnique"), new JProperty("objects", new JArray(_channel)))));
		Send("POST", "/installations", body.ToString(), _answer => _onSubscribed(), _onFailed);
	}
	
	/// <summary>
	/// Answers null when no user has that Facebook id.
	/// </summary>
	public static void GetUserWithFacebookId(string _facebookId, Action<User> _onUser, HTTPRequest.OnRequestFailed _onFailed)
	{
		Find("User", new JObject(new JProperty("facebookId", _facebookId)), "&limit=1", _results => _onUser(_results.Count > 0 ? _results[0].ToObject<User>() : null), _onFailed);
	}
	
	public static void SetUserFacebookId(User _user, string _facebookId, Action<User> _onUserUpdated, HTTPRequest.OnRequestFailed _onFailed)
	{
		Send("PUT", "/classes/User/" + _user.objectId, new JObject(new JProperty("facebookId", _facebookId)).ToString(), delegate(JObject _answer)
		{
			_user.facebookId = _facebookId;
			_onUserUpdated(_user);
		}, _onFailed);
	}
	
	/// <summary>
	/// Saves the match; one not saved yet is created.
	/// </summary>
	public static void UpdateMatch(Match _match, Action<Match> _onMatchUpdated, HTTPRequest.OnRequestFailed _onFailed)
	{
		bool create = string.IsNullOrEmpty(_match.objectId);
		Send(create ? "POST" : "PUT", "/classes/Match" + (create ? "" : "/" + _match.objectId), MatchBody(_match, false), delegate(JObject _answer)
		{
			if(create)
			{
				_match.objectId = (string)_answer["objectId"];
			}
			_onMatchUpdated(_match);
		}, _onFailed);
	}
	
	/// <summary>
	/// Saves a match whose opponent is not known yet, for a later random opponent to take.
	/// </summary>
	public static void UploadPendingMatch(Match _match, Action<Match> _onMatchUploaded, HTTPRequest.OnRequestFailed _onFailed)
	{
		Send("POST", "/classes/PendingMatch", MatchBody(_match, true), delegate(JObject _answer)
		{
			_match.pendingId = (string)_answer["objectId"];
			_onMatchUploaded(_match);
		}, _onFailed);
	}
	
	public static void DeletePendingMatch(string _pendingId, Action _onDeleted, HTTPRequest.OnRequestFailed _onFailed)
	{
		Send("DELETE", "/classes/PendingMatch/" + _pendingId, null, _answer => _onDeleted(), _onFailed);
	}
	
	/// <summary>
	/// Clients may not push through parse-server, so the server's Cloud Code function (parse/cloud) sends it.
	/// </summary>
	public static void SendPushToChannel(string _channel, string _message, Action _onSent, HTTPRequest.OnRequestFailed _onFailed)
	{
		JObject body = new JObject(new JProperty("channel", _channel), new JProperty("message", _message));
		Send("POST", "/functions/sendPushToChannel", body.ToString(), _answer => _onSent(), _onFailed);
	}
	
	const string installationIdKey = "parseInstallationId";
	
	static void Send(string _method, string _path, string _body, Action<JObject> _onAnswer, HTTPRequest.OnRequestFailed _onFailed)
	{
		HTTP.Request request = new HTTP.Request(_method, serverURL + _path);
		request.SetHeader("X-Parse-Application-Id", applicationId);
		request.SetHeader("X-Parse-REST-API-Key", restKey);
		if(_body != null)
		{
			request.Text = _body;
			request.SetHeader("Content-Type", "application/json");
		}
		HTTPRequest.DoRequest(request, _r => _onAnswer(JObject.Parse(_r.response.Text)), _onFailed);
	}
	
	static void Find(string _class, JObject _where, string _options, Action<JArray> _onResults, HTTPRequest.OnRequestFailed _onFailed)
	{
		string query = "?where=" + Uri.EscapeDataString(_where.ToString(Formatting.None)) + "&include=player0,player1" + _options;
		Send("GET", "/classes/" + _class + query, null, _answer => _onResults((JArray)_answer["results"]), _onFailed);
	}
	
	static JObject Pointer(string _objectId)
	{
		return new JObject(new JProperty("__type", "Pointer"), new JProperty("className", "User"), new JProperty("objectId", _objectId));
	}
	
	/// <summary>
	/// The match as the server keeps it: players as pointers (none for an unknown one) and their scores.
	/// </summary>
	static string MatchBody(Match _match, bool _pending)
	{
		JObject body = JObject.FromObject(_match);
		body.Remove("objectId");
		if(_pending || _match.pendingId == null)
		{
			// No column is made for a null field.
			body.Remove("pendingId");
		}
		for(int i = 0; i < 2; i++)
		{
			Match.PlayerData player = _match.GetPlayer(i);
			body.Remove("player" + i);
			if(!string.IsNullOrEmpty(player.user.objectId))
			{
				body["player" + i] = Pointer(player.user.objectId);
			}
			body["score" + i] = player.score;
		}
		return body.ToString(Formatting.None);
	}
	
	static List<Match> ToMatches(JArray _results, bool _pending)
	{
		List<Match> matches = new List<Match>();
		foreach(JObject o in _results)
		{
			for(int i = 0; i < 2; i++)
			{
				o["player" + i] = new JObject(new JProperty("user", o["player" + i] ?? new JObject()), new JProperty("score", o["score" + i] ?? 0));
			}
			if(_pending)
			{
				o["pendingId"] = o["objectId"];
				o.Remove("objectId");
			}
			matches.Add(Match.Decode(o.ToString(Formatting.None)));
		}
		return matches;
	}
}
