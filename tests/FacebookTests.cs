using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class FacebookTests
{
	static FacebookTest Screen()
	{
		TestHost.Reset();
		return new GameObject("FacebookTest").AddComponent<FacebookTest>();
	}

	/// <summary>
	/// Returns what TestHost.FramesUntil returns, so a log that never shows the text fails the
	/// Assert.True around the call.
	/// </summary>
	static bool Logged(string _text) { return TestHost.FramesUntil(() => GUILayout.lastTextArea != null && GUILayout.lastTextArea.Contains(_text)); }

	[Fact]
	public void LoginGivesTheUsersIdNameAndPictureAndTheButtonsReachTheSession()
	{
		Screen();
		FacebookGraph.users[0].name = "Dana Cruz";
		GUILayout.Press("Login");
		// users[0] has id 10001 here, so the expected picture URL is graphURL followed by
		// /10001/picture.
		Assert.True(Logged("Login success id:10001\nname:Dana Cruz\nURL:" + IFacebook.graphURL + "/10001/picture"));
		Assert.True(BravoFacebookManager.IsUserLoggedIn());

		GUILayout.Press("GetAccessToken");
		// The token line must be followed by a newline in the log.
		Assert.True(Logged("Token:" + FacebookSdk.accessToken + "\n"));
		GUILayout.Press("Logout");
		Assert.True(Logged("Logged out"));
		Assert.False(BravoFacebookManager.IsUserLoggedIn());
		// After logout the token reads back as an empty string, not null.
		Assert.Equal("", BravoFacebookManager.GetAccessToken());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AGraphErrorAfterLoginLogsOutAndCallsTheFailure()
	{
		Screen();
		string error = null;
		// The first login has a fresh token and must reach the success callback, which sets "ok".
		BravoFacebookManager.Login(_u => error = "ok", _e => error = _e);
		Assert.True(TestHost.FramesUntil(() => error != null));
		Assert.Equal("ok", error);

		// The cached token opens the session, but the Graph no longer takes it.
		FacebookGraph.ExpireTokens();
		error = null;
		BravoFacebookManager.Login(_u => error = "ok", _e => error = _e);
		Assert.True(TestHost.FramesUntil(() => error != null));
		// The failure callback receives the Graph's error text, and the session it opened from the
		// cached token is closed again.
		Assert.Equal("Invalid OAuth access token.", error);
		Assert.False(BravoFacebookManager.IsUserLoggedIn());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void RetrieveFriendsListsTheFriendsWithTheirInstalledFlag()
	{
		Screen();
		// User 1 lists 2 and 3 as friends. User 4 has installed the app but is not a friend, so
		// only 2 and 3 are expected back.
		FacebookGraph.users = new List<FacebookGraph.User> { new FacebookGraph.User("1", "Me", true, "2", "3"), new FacebookGraph.User("2", "Racer", true), new FacebookGraph.User("3", "Stranger", false), new FacebookGraph.User("4", "Other", true) };
		// deviceAccount picks which user the Login button signs in as.
		FacebookSdk.deviceAccount = "1";
		GUILayout.Press("Login");
		Assert.True(Logged("Login success id:1"));

		List<IFacebook.FriendData> friends = null;
		// The failure callback fails the test at once with the error text.
		BravoFacebookManager.RetrieveFriends(_f => friends = _f, _e => Assert.Fail(_e));
		Assert.True(TestHost.FramesUntil(() => friends != null));
		// Two friends come back in the order user 1 lists them: Racer installed first, then id 3
		// not installed.
		Assert.Equal(2, friends.Count);
		Assert.Equal("Racer", friends[0].name);
		Assert.True(friends[0].installed);
		Assert.Equal("3", friends[1].id);
		Assert.False(friends[1].installed);
	}

	[Fact]
	public void PublishScreenshotReportsAfterTheWaitOrAnErrorWithoutTheCapture()
	{
		FacebookTest screen = Screen();
		TestHost.NewBlackboard();
		GUILayout.Press("Login");
		Assert.True(Logged("Login success"));

		GUILayout.Press("PublishScreenshot");
		// After 170 frames the publish must not yet have reported; Logged then waits for it.
		Engine.Frames(170);
		Assert.DoesNotContain("published", GUILayout.lastTextArea);
		Assert.True(Logged("Screenshot published"));
		FacebookGraph.Photo photo = FacebookGraph.users[0].photos[0];
		Assert.Equal("Test", photo.message);
		// The uploaded bytes must equal those of trn2.png under persistentDataPath.
		Assert.Equal(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "trn2.png")), photo.bytes);

		GUILayout.Press("PublishScreenshot");
		Engine.Frame();
		// Deleting the capture one frame after the second press makes that publish fail. The error
		// text arrives prefixed twice, and no second photo is stored.
		File.Delete(Path.Combine(Application.persistentDataPath, "trn2.png"));
		Assert.True(Logged("Error: Error: Unable to capture screenshot"));
		Assert.Single(FacebookGraph.users[0].photos);
	}

	[Fact]
	public void FriendDataLeavesPictureURLEmptyWithoutPictureData()
	{
		// Each table stops one step short on the path to the picture: no picture, a picture
		// without data, then an empty data table. All three must give an empty string.
		Assert.Equal("", new IFacebook.FriendData(new Hashtable { { "id", "1" }, { "name", "A" } }).pictureURL);
		Assert.Equal("", new IFacebook.FriendData(new Hashtable { { "id", "1" }, { "picture", new Hashtable() } }).pictureURL);
		Assert.Equal("", new IFacebook.FriendData(new Hashtable { { "id", "1" }, { "picture", new Hashtable { { "data", new Hashtable() } } } }).pictureURL);
	}
}
