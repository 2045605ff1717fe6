/*
 * Test screen for BravoFacebookManager with buttons for login, logout, reading the access token
 * and publishing a screenshot. Each result is appended to an on-screen log and also written to the
 * Unity console.
 */
using UnityEngine;

public class FacebookTest : MonoBehaviour {
	private Vector2 logPosition;
	private string log = string.Empty;

	private void Log(string _msg) {
		log += _msg + "\n";
		Debug.Log(_msg);
	}

	private void OnGUI() 
  {
		if(GUILayout.Button("Login", GUILayout.Width(200))) 
    {
			// The success callback receives the logged-in user's data; on failure only "Login
			// failed" is shown and the message is dropped.
			BravoFacebookManager.Login
      (     delegate(IFacebook.FriendData _friendData)  
            {
			        Log("Login success id:" + _friendData.id + "\nname:" + _friendData.name + "\nURL:" + _friendData.pictureURL);
            },
            delegate(string _msg) 
            {
              Log("Login failed");
            }
      );
		}
		if(GUILayout.Button("Logout", GUILayout.Width(200)))
		{
			BravoFacebookManager.LogOut();
			// LogOut reports no result, so this line only records that the button was pressed.
			Log("Logged out");
		}
		if(GUILayout.Button("GetAccessToken", GUILayout.Width(200)))
		{
			// A null token concatenates as an empty string, so the line then reads just "Token:".
			Log("Token:" + BravoFacebookManager.GetAccessToken());
		}
		if(GUILayout.Button("PublishScreenshot", GUILayout.Width(200)))
		{
			// Publishing finishes later, after the screenshot delay, so its outcome reaches the
			// log through these callbacks.
			BravoFacebookManager.PublishScreenshot(
          "Test",
          delegate()
          {
            Log("Screenshot published");
          },
          delegate(string _error)
          {
            Log("Error: "+_error);
          }
      );
		}
		
		logPosition = GUILayout.BeginScrollView(logPosition, GUILayout.Width(500), GUILayout.Height(500));
		GUILayout.TextArea(log);
		GUILayout.EndScrollView();
	}
}
