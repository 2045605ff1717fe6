/*
 * Base for Facebook platform implementations, where subclasses supply login, logout, dialogs, the
 * token and raw screenshot upload. This class sends Graph GET requests to graphURL with the
 * current token and turns the JSON replies into FriendData. A subclass calls SessionOpened after
 * opening a session; it fetches the user's own profile and logs out if that fetch fails.
 * PublishScreenshot captures the screen, waits three seconds, then hands the file bytes to the
 * abstract overload. Results arrive only through the delegates.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class IFacebook 
{
	/// <summary>
	/// Every request built below appends its path directly to this base.
	/// </summary>
	public static string graphURL = "http://127.0.0.1:1338/v2.0";

	public delegate void OnLoginSuccess(FriendData _loggedInUser);
	public delegate void OnReauthSuccess();
	public delegate void OnUserRetrieved(FriendData _friends);
	public delegate void OnFriendsRetrieved(List<FriendData> _friends);
	public delegate void OnScreenshotPublished();
	public delegate void OnFacebookError(string _error);

	public abstract void Login(OnLoginSuccess _onLoginSuccess, OnFacebookError _onLoginFailed);
	public abstract void LogOut();
	public abstract void ShowDialog(string _dialogType, Dictionary<string,string> _parameters);
	public abstract string GetAccessToken();
	public abstract void PublishScreenshot(byte[] _bytes, string _message, OnScreenshotPublished _onScreenshotPublished, OnFacebookError _onRequestFailed);
	public abstract bool IsUserLoggedIn();
		
	//After login, since this is common code I implemented it here
	protected void SessionOpened(OnLoginSuccess _onLogginSuccess, OnFacebookError _onFacebookError)
	{
		// Login success is reported only after the profile has loaded, so the caller receives a
		// filled FriendData.
		RetrieveLoggedUserInfo( 
          delegate(IFacebook.FriendData facebookData)
          {
            _onLogginSuccess(facebookData);
          }, 
          delegate(string _error)
          {
            // Logs out before reporting, so a failed profile fetch does not leave the session
            // open.
            LogOut();
						_onFacebookError(_error);
          }
        );
	}
	
	public void RetrieveFriends(OnFriendsRetrieved _onFriendsRetrieved, OnFacebookError _onRequestFailed)
	{
		// The token is read at call time and placed in the query string; fields requests picture,
		// name and installed.
		HTTP.Request request = new HTTP.Request("GET", graphURL + "/me/friends?access_token="+ GetAccessToken()+"&fields=picture,name,installed");
		HTTPRequest.DoRequest(request,
		delegate(HTTP.Request r1)
		{
			// Expects a JSON object whose "data" array holds one object per friend, and each
			// object is converted by FriendData.
			Hashtable hashtable = HTTP.JsonSerializer.Decode<Hashtable>(r1.response.Bytes);
			ArrayList data = (ArrayList) hashtable["data"];
			List<FriendData> retrievedFriends = new List<FriendData>(data.Count);
			foreach (object objectEntry in data)
			{
				retrievedFriends.Add(new FriendData( (Hashtable) objectEntry));
			}
			
			_onFriendsRetrieved(retrievedFriends);
		},
		delegate(int _status, int _code, string _error)
		{
			// Only the error text is passed on; the status and code are dropped.
			_onRequestFailed(_error);
		});
	}
	
	
	public void RetrieveUserInfo(string _facebookId, OnUserRetrieved _onUserRetrieved, OnFacebookError _onRequestFailed)
	{
		HTTP.Request request = new HTTP.Request("GET", graphURL + "/" + _facebookId + "?access_token=" + GetAccessToken()+"&fields=picture,name, installed");
		HTTPRequest.DoRequest(request,
		delegate(HTTP.Request r)
		{
			Hashtable hashtable = HTTP.JsonSerializer.Decode<Hashtable>(r.response.Bytes);
      FriendData data = new FriendData(hashtable);
      _onUserRetrieved(data);
		},
		delegate(int _status, int _code, string _error)
		{
			_onRequestFailed(_error);
		});
	}
	
	/// <summary>
	/// Same request as RetrieveUserInfo but against /me, so it needs no id and describes the owner
	/// of the token.
	/// </summary>
	public void RetrieveLoggedUserInfo(OnUserRetrieved _onUserRetrieved, OnFacebookError _onRequestFailed)
	{
    HTTP.Request request = new HTTP.Request("GET", graphURL + "/me?access_token=" + GetAccessToken()+"&fields=picture,name,installed");
		HTTPRequest.DoRequest(request,
		delegate(HTTP.Request r)
		{
			Hashtable hashtable = HTTP.JsonSerializer.Decode<Hashtable>(r.response.Bytes);
      FriendData data = new FriendData(hashtable);
      _onUserRetrieved(data);
		},
		delegate(int _status, int _code, string _error)
		{
			_onRequestFailed(_error);
		});
	}
	public void PublishScreenshot(string _message, OnScreenshotPublished _onScreenshotPublished, OnFacebookError _onRequestFailed)
	{
		// The old file is deleted first so that the existence check below cannot pick up a
		// screenshot from an earlier call.
		File.Delete(Application.persistentDataPath + "/trn2.png");
		// The capture completes after this call returns, so the file is read only after the delay
		// below.
		Application.CaptureScreenshot("trn2.png");

		// Runs on Blackboard.Instance after 3 seconds; if the file is still missing then, the
		// error callback fires.
		TRN2Utils.DoAfterSeconds (Blackboard.Instance, 3.0f, 
		  () =>  {
		    string path = Application.persistentDataPath + "/trn2.png";
		    byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : null;
		    
		    if(data != null)
		    {
		      PublishScreenshot(data, _message, _onScreenshotPublished, _onRequestFailed);
		    }
		    else
		    {
		      _onRequestFailed("Error: Unable to capture screenshot");
		    }
		  });
	}
		
	public class FriendData
	{
		public string id;
		public string name;
		public bool installed;
		public string pictureURL;

		/// <summary>
		/// Builds user data from a decoded Graph JSON object; a missing id or name leaves null, and
		/// a non-string value makes the cast throw.
		/// </summary>
		public FriendData(Hashtable objHt)
		{
			id = (string) objHt["id"];
			name = (string) objHt["name"];
			// Set to true whenever the key is present, whatever its value.
			installed = objHt.ContainsKey("installed");
			
			pictureURL = string.Empty;
			// Walks picture, then data, then url, and stops at the first missing level, which
			// leaves pictureURL empty.
			if(objHt["picture"] != null)
			{
				Hashtable pictureData = (Hashtable) objHt["picture"];
				if(pictureData["data"] != null)
				{
					Hashtable data = (Hashtable) pictureData["data"];
					if(data["url"] != null)
					{
						pictureURL = (string) data["url"];
					}
				}
			}
		}
	}
}
