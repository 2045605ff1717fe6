/*
 * Static facade over a single IFacebook instance that is created lazily as FacebookAndroidImpl on
 * first access. Every call goes through the Facebook property. When that instance is null, methods
 * that take an error callback report "Facebook not implemented for this platform". The others do
 * nothing in that case, and GetAccessToken and IsUserLoggedIn return null and false.
 */
using System.Collections.Generic;
using UnityEngine;


public class BravoFacebookManager
{
	// IMPLEMENTATION

	private static IFacebook facebook = null;
	/// <summary>
	/// The first read creates the implementation, and later reads return that same object.
	/// </summary>
	public static  IFacebook Facebook {
		get 
		{
			if(facebook == null)
			{
				facebook = new FacebookAndroidImpl();
			}
			
			return facebook;
		}
	}
	
	//Connection
	public static void Login(IFacebook.OnLoginSuccess _onLoginSuccess, IFacebook.OnFacebookError _onLoginFailed)
	{
		// Each method reads through the property rather than the field, so the instance exists
		// before it is used.
		if(Facebook != null)
		{
			Facebook.Login(_onLoginSuccess, _onLoginFailed);
		}
		else
		{
			_onLoginFailed("Facebook not implemented for this platform");
		}
	}
	
	public static void LogOut()
	{
		if(Facebook != null)
		{
			Facebook.LogOut();
		}
	}
	
	//Dialogs
	public static void ShowDialog(string _dialogType, Dictionary<string,string> _parameters)
	{
		if(Facebook != null)
		{
			Facebook.ShowDialog(_dialogType, _parameters);
		}
	}

	public static string GetAccessToken()
	{
		if(Facebook != null)
		{
			return Facebook.GetAccessToken();
		}
		return null;
	}

	// Client API
	public static void RetrieveFriends(IFacebook.OnFriendsRetrieved _onFriendsRetrieved, IFacebook.OnFacebookError _onRequestFailed)
	{
		if(Facebook != null)
		{
			Facebook.RetrieveFriends(_onFriendsRetrieved, _onRequestFailed);
		}
		else
		{
			_onRequestFailed("Facebook not implemented for this platform");
		}
	}
	
	
	/// <summary>
	/// _facebookId is passed unchanged to IFacebook, which inserts it into the Graph request path.
	/// </summary>
	public static void RetrieveUserInfo(string _facebookId, IFacebook.OnUserRetrieved _onUserRetrieved, IFacebook.OnFacebookError _onRequestFailed)
	{
		if(Facebook != null)
		{
			Facebook.RetrieveUserInfo(_facebookId, _onUserRetrieved, _onRequestFailed);
		}
		else
		{
			_onRequestFailed("Facebook not implemented for this platform");
		}
	}

	public static void RetrieveLoggedUserInfo(IFacebook.OnUserRetrieved _onUserRetrieved, IFacebook.OnFacebookError _onRequestFailed)
	{
		if(Facebook != null)
		{
			Facebook.RetrieveLoggedUserInfo(_onUserRetrieved, _onRequestFailed);
		}
		else
		{
			_onRequestFailed("Facebook not implemented for this platform");
		}
	}

	//Sending
	public static void PublishScreenshot(string _message, IFacebook.OnScreenshotPublished _onScreenshotPublished, IFacebook.OnFacebookError _onRequestFailed)
	{
		// Calls the IFacebook overload that takes only a message; that overload captures the
		// screen itself before uploading.
		if(Facebook != null)
		{
			Facebook.PublishScreenshot(_message, _onScreenshotPublished, _onRequestFailed);
		}
		else
		{
			_onRequestFailed("Facebook not implemented for this platform");
		}
	}

	/// <summary>
	/// Returns false instead of failing when no implementation exists.
	/// </summary>
	public static bool IsUserLoggedIn()
	{
		if(Facebook != null)
			return Facebook.IsUserLoggedIn();
		return false;
	}

}
