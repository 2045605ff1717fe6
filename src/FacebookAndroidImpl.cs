using System;
using System.Collections.Generic;

/// <summary>
/// IFacebook over the Facebook Android SDK: login, the token and the photo upload.
/// </summary>
public class FacebookAndroidImpl : IFacebook
{
	public override void Login(OnLoginSuccess _onLoginSuccess, OnFacebookError _onLoginFailed)
	{
		throw new NotImplementedException("Facebook login belongs to issue 6");
	}
	
	public override void LogOut()
	{
		throw new NotImplementedException("Facebook logout belongs to issue 6");
	}
	
	public override void ShowDialog(string _dialogType, Dictionary<string, string> _parameters)
	{
		throw new NotImplementedException("Facebook dialogs belong to issue 6");
	}
	
	public override string GetAccessToken()
	{
		throw new NotImplementedException("Facebook token belongs to issue 6");
	}
	
	public override void PublishScreenshot(byte[] _bytes, string _message, OnScreenshotPublished _onScreenshotPublished, OnFacebookError _onRequestFailed)
	{
		throw new NotImplementedException("Facebook photo upload belongs to issue 6");
	}
	
	public override bool IsUserLoggedIn()
	{
		throw new NotImplementedException("Facebook session belongs to issue 6");
	}
}
