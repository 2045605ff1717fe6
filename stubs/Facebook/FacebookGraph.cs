// Stand-in for Facebook's Graph API: a small HTTP server on 127.0.0.1:1338 (Start, called by the SDK stand-in)
// answering /me, /me/friends, /{id}, /{id}/picture and photo uploads (POST /me/photos, multipart "source" and "message")
// from its own user list, for the tokens it issued to the SDK stand-in. A bad token or id gets the Graph's
// {"error":{"message","type","code"}} body. Tests may replace users; uploaded photos are kept on the user.
// Engine.Reset restores the seed users, drops tokens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;

public static class FacebookGraph
{
	public class User
	{
		public string id, name;
		public bool installed;
		public List<string> friends;
		public readonly List<Photo> photos = new List<Photo>();
		public User(string _id, string _name, bool _installed, params string[] _friends) { id = _id; name = _name; installed = _installed; friends = new List<string>(_friends); }
	}

	public class Photo { public string id, message; public byte[] bytes; }

	public static List<User> users;
	public const int port = 1338;
	static readonly Dictionary<string, string> s_tokens = new Dictionary<string, string>();
	static readonly object s_lock = new object();
	static HttpListener s_listener;
	static int s_nextId = 1000;

	static FacebookGraph() { Seed(); Engine.onReset += Seed; }

	static void Seed()
	{
		lock (s_lock)
		{
			users = new List<User> { new User("10001", "Alex Rider", true, "10002", "10003"), new User("10002", "Sam Lane", true, "10001"), new User("10003", "Kim Park", false, "10001") };
			s_tokens.Clear();
		}
	}

	/// <summary>Starts the server once.</summary>
	public static void Start()
	{
		lock (s_lock)
		{
			if (s_listener == null)
			{
				s_listener = new HttpListener();
				s_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				s_listener.Start();
				new Thread(Serve) { IsBackground = true }.Start();
			}
		}
	}

	/// <summary>The SDK's login: a new token for that user, or null when the Graph has no such user.</summary>
	public static string IssueToken(string _userId)
	{
		lock (s_lock)
		{
			if (Find(_userId) == null) return null;
			string token = "EAA" + Guid.NewGuid().ToString("N");
			s_tokens[token] = _userId;
			return token;
		}
	}

	/// <summary>Every token issued so far stops working (as after a password change).</summary>
	public static void ExpireTokens() { lock (s_lock) s_tokens.Clear(); }

	static User Find(string _id) { return _id == null ? null : users.Find(u => u.id == _id); }

	static void Serve()
	{
		while (true)
		{
			HttpListenerContext c = s_listener.GetContext();
			ThreadPool.QueueUserWorkItem(_ => Answer(c));
		}
	}

	static void Answer(HttpListenerContext _c)
	{
		int status = 200;
		byte[] body;
		string type = "application/json";
		try
		{
			object answer;
			lock (s_lock) answer = Handle(_c.Request, ref status);
			body = answer as byte[];
			if (body != null) type = "image/png";
			else body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
		}
		catch (Exception e) { status = 500; body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Error(ref status, 500, e.Message, "GraphMethodException", 1))); }
		_c.Response.StatusCode = status;
		_c.Response.ContentType = type;
		_c.Response.OutputStream.Write(body, 0, body.Length);
		_c.Response.Close();
	}

	static object Handle(HttpListenerRequest _r, ref int _status)
	{
		var path = new List<string>(_r.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
		if (path.Count > 0 && Regex.IsMatch(path[0], @"^v\d")) path.RemoveAt(0);
		if (path.Count == 0) return Error(ref _status, 400, "Unsupported get request.", "GraphMethodException", 100);
		// Every known user gets the same fixed image with status 200, without a token and with
		// query options such as type ignored, whereas the Graph by default answers a picture
		// request with a redirect to the user's own image.
		if (path.Count == 2 && path[1] == "picture" && Find(path[0]) != null)
			return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC");

		string me;
		if (!s_tokens.TryGetValue(_r.QueryString["access_token"] ?? "", out me) || Find(me) == null)
			return Error(ref _status, 400, "Invalid OAuth access token.", "OAuthException", 190);
		User who = Find(path[0] == "me" ? me : path[0]);
		if (who == null) return Error(ref _status, 404, "(#803) Some of the aliases you requested do not exist: " + path[0], "OAuthException", 803);

		string[] fields = (_r.QueryString["fields"] ?? "id,name").Split(',');
		string picture = _r.Url.GetLeftPart(UriPartial.Authority) + "/v2.0/";
		if (path.Count == 1 && _r.HttpMethod == "GET") return Fields(who, fields, picture);
		if (path.Count == 2 && path[1] == "friends" && _r.HttpMethod == "GET")
		{
			var data = new ArrayList();
			// Friends are listed whether or not they have installed the app, whereas Graph API
			// v2.0 and later lists only friends who also use the app.
			foreach (string id in who.friends) if (Find(id) != null) data.Add(Fields(Find(id), fields, picture));
			return new Hashtable { { "data", data } };
		}
		if (path.Count == 2 && path[1] == "photos" && _r.HttpMethod == "POST")
		{
			if (who.id != me) return Error(ref _status, 403, "(#200) Permissions error", "OAuthException", 200);
			Dictionary<string, byte[]> form = Form(_r);
			if (!form.ContainsKey("source")) return Error(ref _status, 400, "(#324) Requires upload file", "OAuthException", 324);
			var photo = new Photo { id = (s_nextId++).ToString(), bytes = form["source"], message = form.ContainsKey("message") ? Encoding.UTF8.GetString(form["message"]) : "" };
			who.photos.Add(photo);
			return new Hashtable { { "id", photo.id }, { "post_id", who.id + "_" + photo.id } };
		}
		return Error(ref _status, 400, "Unsupported " + _r.HttpMethod.ToLower() + " request.", "GraphMethodException", 100);
	}

	/// <summary>
	/// Field names it does not know are dropped silently, where the Graph answers with an error,
	/// and picture.data.is_silhouette is always true here, even where the Graph would give false
	/// for a user with a profile photo.
	/// </summary>
	static Hashtable Fields(User _u, string[] _fields, string _pictureBase)
	{
		var t = new Hashtable { { "id", _u.id } };
		foreach (string f in _fields)
		{
			string name = f.Trim();
			if (name == "name") t["name"] = _u.name;
			else if (name == "installed" && _u.installed) t["installed"] = true;
			else if (name == "picture") t["picture"] = new Hashtable { { "data", new Hashtable { { "url", _pictureBase + _u.id + "/picture" }, { "is_silhouette", true } } } };
		}
		return t;
	}

	static Hashtable Error(ref int _status, int _httpStatus, string _message, string _type, int _code)
	{
		_status = _httpStatus;
		return new Hashtable { { "error", new Hashtable { { "message", _message }, { "type", _type }, { "code", _code } } } };
	}

	// multipart/form-data fields; Latin1 keeps the bytes as they came.
	static Dictionary<string, byte[]> Form(HttpListenerRequest _r)
	{
		var form = new Dictionary<string, byte[]>();
		Match boundary = Regex.Match(_r.ContentType ?? "", "boundary=\"?([^\";]+)");
		if (!boundary.Success) return form;
		var ms = new MemoryStream();
		_r.InputStream.CopyTo(ms);
		foreach (string part in Encoding.Latin1.GetString(ms.ToArray()).Split(new[] { "--" + boundary.Groups[1].Value }, StringSplitOptions.None))
		{
			int split = part.IndexOf("\r\n\r\n");
			Match name = split < 0 ? Match.Empty : Regex.Match(part.Substring(0, split), "name=\"([^\"]*)\"");
			if (!name.Success) continue;
			string content = part.Substring(split + 4);
			if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
			form[name.Groups[1].Value] = Encoding.Latin1.GetBytes(content);
		}
		return form;
	}
}
