/*
 * Drives the asynchronous multiplayer flow end to end against a running Parse server: user
 * creation, the match list, the Facebook friends screen, server error pop-ups and whole VsAsynch
 * rounds. Wait turns each callback-style ParseCalls request into a blocking call by ticking engine
 * frames until the success callback hands over a value. Menu builds the menu scene with its
 * buttons, scroll lists and row prefab wired in, then taps into multiplayer, and Friends puts a
 * fake Facebook graph on top of that. Race plays one VsAsynch race in a fresh scene until it ends,
 * and Fetch reads a user's match back from the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Against the parse-server of parse/ (bash parse/start.sh); every test makes its own users.
public class MultiplayerTests
{
	/// <summary>
	/// The answer starts null and frames tick until it is set, so T must be a class. A success
	/// callback that passed null would therefore look like a time-out, and the failure callback
	/// fails the test with its third argument as the message.
	/// </summary>
	static T Wait<T>(Action<Action<T>, HTTPRequest.OnRequestFailed> _call) where T : class
	{
		T answer = null;
		_call(_a => answer = _a, (_s, _c, _e) => Assert.Fail(_e));
		// FramesUntil gives up after its ten-second default and returns false, so a server that
		// never answers fails the test here instead of hanging it.
		Assert.True(TestHost.FramesUntil(() => answer != null));
		return answer;
	}

	/// <summary>
	/// Posts a fresh User with no object id and the optional Facebook id. The returned User carries
	/// the server's objectId, which the tests pass to Menu, Save and Fetch.
	/// </summary>
	static User NewUser(string _facebookId = null) { return Wait<User>((_ok, _no) => ParseCalls.CreateUser(new User(null, _facebookId).Encode(), _ok, _no)); }

	/// <summary>
	/// In the ordering test, turn 1 with the viewing user as _p1 and a ghost URL gives a match that
	/// user can race, while turn 1 with that user as _p0 and no ghost shows as awaiting the
	/// opponent.
	/// </summary>
	static Match Save(User _p0, User _p1, int _turn, string _ghost0)
	{
		Match m = new Match { turn = _turn };
		m.player0.user = _p0;
		m.player1.user = _p1;
		m.solvedRace.ghost0URL = _ghost0;
		return Wait<Match>((_ok, _no) => ParseCalls.UpdateMatch(m, _ok, _no));
	}

	static BoundingBoxButton Button() { GameObject g = new GameObject("b"); g.AddComponent<BoxCollider>(); return g.AddComponent<BoundingBoxButton>(); }
	/// <summary>
	/// Points bottom at the list's own transform; the scroll-list test instead places a separate
	/// bottom three units down.
	/// </summary>
	static ScrollList List() { ScrollList l = new GameObject("list").AddComponent<ScrollList>(); l.bottom = l.transform; return l; }
	/// <summary>
	/// Rows are counted as MultiplayerMenu components anywhere under the list, so the count grows
	/// only as rows are instantiated.
	/// </summary>
	static MultiplayerMenu[] Items(ScrollList _l) { return _l.GetComponentsInChildren<MultiplayerMenu>(); }
	/// <summary>
	/// One frame before the touch and sixty after, so the press lands on a settled frame and any
	/// transition or pop-up has run before the caller's next assertion.
	/// </summary>
	static void Tap(BoundingBoxButton _b) { Engine.Frame(); InputManager.TouchDown(_b, Vector3.zero); InputManager.TouchUp(_b, Vector3.zero); Engine.Frames(60); }

	// The menu scene with both multiplayer screens filled; _user is the saved Parse user id.
	static MenuState Menu(string _user)
	{
		// Cleared because a finished VsAsynch race sets this flag (asserted in the round test),
		// and this helper taps into multiplayer by itself.
		MenuState.jumpToMultiplayer = false;
		MenuState m = MenuTests.Menu();
		// A null id makes the menu create and save a new user, as the first-visit test shows; an
		// id the server lacks, such as "gone", makes it forget the user.
		Blackboard.Instance.saveGame.parseUser = _user;
		var a = m.stateAssynchMultiplayer;
		var f = m.stateFacebookMultiplayer;
		// The states' buttons, row prefab and lists are assigned before the tap that enters
		// multiplayer, so they are in place when those states run.
		a.backButton = Button(); a.newRandomMatchButton = Button(); a.newFriendsMatchButton = Button(); f.backButton = Button();
		a.multiplayerItemPrefab = f.multiplayerItemPrefab = UIViews.BuildMultiplayerItem();
		a.scrollList = List(); f.scrollList = List();
		Tap(m.stateMainMenu.buttonMultiplayer);
		return m;
	}

	[Fact]
	public void AFirstVisitCreatesAndSavesAUserAndShowsAnEmptyList()
	{
		MenuState m = Menu(null);
		Assert.True(TestHost.FramesUntil(() => m.Matches != null));
		string id = Blackboard.Instance.saveGame.parseUser;
		// Load rereads the save from disk, so the equality proves the id was written out and not
		// only held in memory.
		Blackboard.Instance.Load();
		Assert.Equal(id, Blackboard.Instance.saveGame.parseUser);
		Assert.Equal(id, Wait<User>((_ok, _no) => ParseCalls.GetUser(id, _ok, _no)).objectId);
		// The extra frames let a late list fill in, so the empty check cannot pass merely because
		// the rows had not been built yet.
		Engine.Frames(30);
		Assert.Empty(Items(m.stateAssynchMultiplayer.scrollList));
		Assert.Null(TRN2PopUpManager.Instance.Current);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void MatchesThePlayerCanActOnComeBeforeThoseAwaitingTheOpponent()
	{
		TestHost.Reset();
		User a = NewUser(), b = NewUser();
		Match mine = Save(b, a, 1, "ghost"), waiting = Save(a, b, 1, null);
		MenuState m = Menu(a.objectId);
		Assert.True(TestHost.FramesUntil(() => Items(m.stateAssynchMultiplayer.scrollList).Length == 2));
		MultiplayerMenu[] items = Items(m.stateAssynchMultiplayer.scrollList);
		Assert.Equal(mine.objectId, items[0].match.objectId);
		Assert.Equal("ASSYNCH_RACE", items[0].playButtonTxt.key);
		// An opponent without a Facebook name is labelled "Player " followed by their object id.
		Assert.Equal("Player " + b.objectId, items[0].opponentName.text);
		Assert.Equal(waiting.objectId, items[1].match.objectId);
		Assert.True(items[1].awaitingTurn.gameObject.activeSelf);
		Assert.False(items[1].playButton.gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	// _a's friends screen, signed in to Facebook as _me, whose friends are _friends.
	static MenuState Friends(User _a, string _me, params FacebookGraph.User[] _friends)
	{
		MenuState m = Menu(_a.objectId);
		// The signed-in user goes after the friends, with every friend's id as its own friend
		// list. In these tests the third argument is true for the racer, who has a Parse user, and
		// false for the stranger, who has none.
		FacebookGraph.users = new List<FacebookGraph.User>(_friends) { new FacebookGraph.User(_me, "Me", true, Array.ConvertAll(_friends, _f => _f.id)) };
		// Setting the device account to _me signs the fake SDK in as that id.
		FacebookSdk.deviceAccount = _me;
		Assert.True(TestHost.FramesUntil(() => m.Matches != null));
		Engine.Frames(30);
		Tap(m.stateAssynchMultiplayer.newFriendsMatchButton);
		// Waits for exactly one row per friend, so a missing or duplicated row times out here.
		Assert.True(TestHost.FramesUntil(() => Items(m.stateFacebookMultiplayer.scrollList).Length == _friends.Length));
		return m;
	}

	[Fact]
	public void AFriendWithAMatchShowsItOneWithoutTheGameGetsTheInvite()
	{
		TestHost.Reset();
		// Guid-based ids keep each run's Facebook ids unique on the shared server; the "r" and "s"
		// suffixes derive the racer's and the stranger's ids.
		string me = Guid.NewGuid().ToString("N"), racer = me + "r";
		User a = NewUser(), b = NewUser(racer);
		Match match = Save(a, b, 1, "ghost");
		MenuState m = Friends(a, me, new FacebookGraph.User(racer, "Racer", true), new FacebookGraph.User(me + "s", "Stranger", false));
		Assert.Same(m.stateFacebookMultiplayer, m.fsm.GetCurrentState());
		MultiplayerMenu[] items = Items(m.stateFacebookMultiplayer.scrollList);
		Assert.Equal(match.objectId, items[0].match.objectId);
		Assert.Null(items[1].match);
		Assert.Equal("ASSYNCH_INVITE", items[1].playButtonTxt.key);
		Assert.Equal("ASSYNCH_USER_NOT_REGISTERED", items[1].facebookInfoTxt.key);
		// Opening the friends screen links a's Parse user to the Facebook id _me, so a lookup by
		// that id returns a.
		Assert.Equal(a.objectId, Wait<User>((_ok, _no) => ParseCalls.GetUserWithFacebookId(me, _ok, _no)).objectId);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ChallengingAFriendWithTheGameCreatesAMatchAndLoadsTheRace()
	{
		TestHost.Reset();
		string me = Guid.NewGuid().ToString("N");
		User a = NewUser(), b = NewUser(me + "r");
		MenuState m = Friends(a, me, new FacebookGraph.User(me + "r", "Racer", true));
		MultiplayerMenu item = Items(m.stateFacebookMultiplayer.scrollList)[0];
		Assert.Equal("ASSYNCH_CHALLENGE", item.playButtonTxt.key);
		Tap(item.playButton);
		// The challenge counts as started once the loaded level is one of the track paths; the
		// blackboard's match must then be the one the server lists for b.
		Assert.True(TestHost.FramesUntil(() => Array.IndexOf(Blackboard.trackPaths, Application.loadedLevelName) >= 0));
		Assert.Equal(Blackboard.Instance.assynchMatchInfo.match.objectId, Fetch(b).objectId);
		Assert.Equal(Blackboard.GameMode.VsAsynch, Blackboard.Instance.raceConfig.gameMode);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void AUserDeletedOnTheServerIsForgotten()
	{
		// "gone" is an id the server does not have: the saved user is cleared and the server's
		// "Object not found." message is shown.
		MenuState m = Menu("gone");
		Assert.True(TestHost.FramesUntil(() => Blackboard.Instance.saveGame.parseUser == null));
		Assert.True(TestHost.FramesUntil(() => TRN2PopUpManager.Instance.Current is CharacterPopUp));
		Assert.Equal("Object not found.", ((CharacterPopUp)TRN2PopUpManager.Instance.Current).text.text);
		Assert.Empty(Engine.exceptions);
	}

	// One VsAsynch race of _user in a fresh scene, each car driven at _speed, until the race ends.
	static RaceState Race(User _user, Match _match, float _speed)
	{
		// Each race resets the host, so it runs in a fresh scene with an empty save; the money
		// checks in the round test reflect that single race only.
		TestHost.Reset();
		RaceState race = RaceScene.NewRace(0, 1, _b => { _b.raceConfig.gameMode = Blackboard.GameMode.VsAsynch; _b.assynchMatchInfo.user = _user; _b.assynchMatchInfo.match = _match; });
		// Every car gets the same speed at every moment, and driving stops as soon as the race
		// reaches its end state.
		RaceScene.Drive(race, _t => _speed, () => RaceScene.State(race) == race.stateRaceEnd);
		Assert.Same(race.stateRaceEnd, RaceScene.State(race));
		return race;
	}

	[Fact]
	public void AFailedSaveBehindSavingShowsTheServersMessageThenTheMenu()
	{
		TestHost.Reset();
		// No match with this objectId exists on the server, so saving the result fails after the
		// race, and confirming the message must bring the player back to main_menu.
		Match gone = new Match { objectId = "gone" };
		gone.player0.user = NewUser();
		gone.player1.user = NewUser();
		Race(gone.player0.user, gone, 14f);
		Assert.True(TestHost.FramesUntil(() => TRN2PopUpManager.Instance.Current is CharacterPopUp));
		CharacterPopUp p = (CharacterPopUp)TRN2PopUpManager.Instance.Current;
		Assert.Equal("Object not found.", p.text.text);
		Engine.Frames(60);
		Tap(((CharacterPopUpMenuOK)p.menu).okButton);
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.Empty(Engine.exceptions);
	}

	// What the push stand-in of the server delivered.
	static bool Pushed(string _channel, [CallerFilePath] string _f = "") { string p = Path.GetDirectoryName(_f) + "/../parse/data/pushes.log"; return File.Exists(p) && File.ReadAllText(p).Contains("\"" + _channel + "\""); }

	/// <summary>
	/// Takes the first listed match, so the user must have at least one. Each user in these tests
	/// has a single match, which makes index 0 unambiguous.
	/// </summary>
	static Match Fetch(User _user) { return Wait<List<Match>>((_ok, _no) => ParseCalls.GetUserMatches(_user.objectId, _ok, _no))[0]; }

	[Fact]
	public void AVsAsynchRoundLeavesTheScoresAndRewardRaceStateGives()
	{
		TestHost.Reset();
		User a = NewUser(), b = NewUser();
		// CreateMatch runs with a set as the blackboard's match user and b passed as the opponent.
		TestHost.NewBlackboard().assynchMatchInfo.user = a;
		// b's channel is subscribed before any race so the push sent after a's turn shows up in
		// the push log; "" adapts the argument-less success callback to Wait<string>.
		Wait<string>((_ok, _no) => ParseCalls.SubscribeToChannel("User_" + b.objectId, () => _ok(""), _no));
		Match match = Wait<Match>((_ok, _no) => ParseCalls.CreateMatch(b, _ok, _no));

		// a records the first run at speed 12, after which the game returns to main_menu with
		// jumpToMultiplayer set and b is pushed.
		Race(a, match, 12f);
		Assert.True(TestHost.FramesUntil(() => Application.loadedLevelName == "main_menu"));
		Assert.True(MenuState.jumpToMultiplayer);
		Assert.True(TestHost.FramesUntil(() => Pushed("User_" + b.objectId)));

		match = Fetch(b);
		// At 14 b beats a's ghost recorded at 12, so b wins and earns 400 in a fresh save. Next
		// then moves the match to recording b's own race and loads a track again.
		RaceState race = Race(b, match, 14f);
		Assert.Equal("YOU_WIN", race.display.rankings.message);
		Assert.Equal(400, Blackboard.Instance.saveGame.money);
		Assert.True(TestHost.FramesUntil(() => race.display.rankings.buttonNext.gameObject.activeSelf));
		Tap(race.display.rankings.buttonNext);
		Assert.Equal(Match.MatchState.RecordingRaceForOpponent, match.RaceState);
		Assert.Contains(Application.loadedLevelName, Blackboard.trackPaths);

		// This second run of b is the race recorded for a.
		Race(b, match, 14f);
		Assert.True(TestHost.FramesUntil(() => Application.loadedLevelName == "main_menu"));

		// Read back from a's side, b as player1 now leads the score 1 to 0.
		match = Fetch(a);
		Assert.Equal(0, match.player0.score);
		Assert.Equal(1, match.player1.score);
		// At speed 0, a never moves and loses, earns nothing, and the match returns to racing the
		// opponent, with no ghost yet in slot 1 of the new race.
		race = Race(a, match, 0f);
		Assert.Equal("YOU_LOSE", race.display.rankings.message);
		Assert.Equal(0, Blackboard.Instance.saveGame.money);
		Assert.True(TestHost.FramesUntil(() => race.display.rankings.buttonNext.gameObject.activeSelf));
		match = Fetch(a);
		Assert.Equal(Match.MatchState.RaceAgainstOpponent, match.RaceState);
		Assert.False(match.onGoingRace.HasGhost(1));
		Assert.Empty(Engine.exceptions);
		// Resets the static flag left set by the races above, so later tests in the same process
		// do not open straight into multiplayer.
		MenuState.jumpToMultiplayer = false;
	}
}
