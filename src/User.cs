using System;
using Newtonsoft.Json;

/// <summary>
/// A player on the game server (Parse user), optionally linked to a Facebook account.
/// </summary>
[Serializable]
public class User
{
	public delegate void OnUserName(string _userName);
	public delegate void OnFacebookData(IFacebook.FriendData _facebookData);
	
	public string objectId;
	public string facebookId;
	public string userName;
	
	IFacebook.FriendData facebookData;
	
	public User(string _objectId, string _facebookId)
	{
		objectId = _objectId;
		facebookId = _facebookId;
	}
	
	/// <summary>
	/// The fields a new server user is created with, as JSON.
	/// </summary>
	public string Encode()
	{
		return JsonConvert.SerializeObject(this, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
	}
	
	public void GetUserName(OnUserName _onUserName)
	{
		GetUserName(false, _onUserName);
	}
	
	/// <summary>
	/// The server name of the user, or with _useFacebook the Facebook name when the account is linked
	/// and Facebook answers.
	/// </summary>
	public void GetUserName(bool _useFacebook, OnUserName _onUserName)
	{
		if(_useFacebook && !string.IsNullOrEmpty(facebookId))
		{
			GetFacebookData(delegate(IFacebook.FriendData _data)
			{
				_onUserName(_data != null && !string.IsNullOrEmpty(_data.name) ? _data.name : GetServerName());
			});
		}
		else
		{
			_onUserName(GetServerName());
		}
	}
	
	string GetServerName()
	{
		if(!string.IsNullOrEmpty(userName))
		{
			return userName;
		}
		return string.IsNullOrEmpty(objectId) ? "?" : "Player " + objectId;
	}
	
	/// <summary>
	/// The user's Facebook profile, or null when the account is not linked, the player is not logged in
	/// to Facebook or the lookup fails.
	/// </summary>
	public void GetFacebookData(OnFacebookData _onFacebookData)
	{
		if(facebookData != null)
		{
			_onFacebookData(facebookData);
		}
		else if(string.IsNullOrEmpty(facebookId) || !BravoFacebookManager.IsUserLoggedIn())
		{
			_onFacebookData(null);
		}
		else
		{
			BravoFacebookManager.RetrieveUserInfo(facebookId,
				delegate(IFacebook.FriendData _data)
				{
					facebookData = _data;
					_onFacebookData(_data);
				},
				delegate(string _error)
				{
					_onFacebookData(null);
				});
		}
	}
}
