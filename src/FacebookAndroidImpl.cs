/*
 * Each call forwards to FacebookSdk; login hands a successful open to SessionOpened with both
 * callbacks, and the photo upload builds its own multipart body and sends it to the Graph URL
 * through HTTPRequest.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// IFacebook over the Facebook Android SDK: login, the token and the photo upload.
/// </summary>
public class FacebookAndroidImpl : IFacebook
{
	public override void Login(OnLoginSuccess _onLoginSuccess, OnFacebookError _onLoginFailed)
	{
		FacebookSdk.OpenSession(
			delegate(string _token)
			{
				SessionOpened(_onLoginSuccess, _onLoginFailed);
			},
			delegate(string _error)
			{
				_onLoginFailed(_error);
			});
	}
	
	public override void LogOut()
	{
		FacebookSdk.CloseAndClearTokenInformation();
	}
	
	public override void ShowDialog(string _dialogType, Dictionary<string, string> _parameters)
	{
		FacebookSdk.ShowDialog(_dialogType, _parameters);
	}
	
	// Empty, not null, when logged out: null means no implementation.
	public override string GetAccessToken()
	{
		return FacebookSdk.accessToken ?? string.Empty;
	}
	
	// POST /me/photos as multipart form data: the message and the PNG as "source".
	public override void PublishScreenshot(byte[] _bytes, string _message, OnScreenshotPublished _onScreenshotPublished, OnFacebookError _onRequestFailed)
	{
		// The tick count makes the boundary differ between uploads.
		string boundary = "trn2" + DateTime.Now.Ticks;
		byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"message\"\r\n\r\n" + _message
			+ "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"source\"; filename=\"trn2.png\"\r\nContent-Type: image/png\r\n\r\n");
		byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
		// Head, raw PNG and tail sit back to back: a 200-byte head and a 1000-byte PNG put the
		// tail at offset 1200 of a body sized 1200 plus the tail length.
		byte[] body = new byte[head.Length + _bytes.Length + tail.Length];
		head.CopyTo(body, 0);
		_bytes.CopyTo(body, head.Length);
		tail.CopyTo(body, head.Length + _bytes.Length);
		
		// The token rides in the query string; when logged out it is empty.
		HTTP.Request request = new HTTP.Request("POST", graphURL + "/me/photos?access_token=" + GetAccessToken(), body);
		request.SetHeader("Content-Type", "multipart/form-data; boundary=" + boundary);
		// Success ignores the response; failure passes on only the message, dropping the status
		// and code.
		HTTPRequest.DoRequest(request,
			delegate(HTTP.Request _r)
			{
				_onScreenshotPublished();
			},
			delegate(int _status, int _code, string _error)
			{
				_onRequestFailed(_error);
			});
	}
	
	public override bool IsUserLoggedIn()
	{
		return FacebookSdk.IsSessionOpened();
	}
}
