/*
 * Builds a MenuState with only the screens and buttons its states use, then checks main-menu
 * navigation. That covers the championship and time-attack track pages, the team choice, starting
 * a track and the options screen. Menu fills every field while the root is inactive, then
 * activates it and runs 60 frames so the menu has started and slid in before any tap. Tap presses
 * and releases a button, runs 120 frames and requires no engine exception. Saved choices are
 * checked by reloading the Blackboard.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// C makes a named child of _p. The generic C adds a component to a new unnamed child, N makes
	/// a child carrying a HUDGuide, B makes a button with a BoxCollider on a new child, and S reads
	/// a slot's StageSelector.
	/// </summary>
	static GameObject C(GameObject _p, string _n = "") { GameObject g = new GameObject(_n); g.transform.parent = _p.transform; return g; }
	static T C<T>(GameObject _p) where T : Component { return C(_p).AddComponent<T>(); }
	static GameObject N(GameObject _p) { GameObject g = C(_p); g.AddComponent<HUDGuide>(); return g; }
	static BoundingBoxButton B(GameObject _p) { GameObject g = C(_p); g.AddComponent<BoxCollider>(); return g.AddComponent<BoundingBoxButton>(); }
	static StageSelector S(Component _b) { return _b.GetComponent<StageSelector>(); }
	static Blackboard BB { get { return Blackboard.Instance; } }
	static void Tap(BoundingBoxButton _b) { InputManager.TouchDown(_b, Vector3.zero); InputManager.TouchUp(_b, Vector3.zero); Engine.Frames(120); Assert.Empty(Engine.exceptions); }

	// What MenuState's screens need; Start; the slide-in.
	internal static MenuState Menu()
	{
		TestHost.Reset();
		TestHost.NewBlackboard();
		GameObject s = new GameObject(), g;
		s.SetActive(false);
		MenuState m = s.AddComponent<MenuState>();
		m.cam = C<Camera>(s);
		// The same three transforms serve as kidsPos for both the main menu and the team screen.
		Transform[] kids = { C(s).transform, C(s).transform, C(s).transform };
		var mm = m.stateMainMenu = new MenuState.StateMainMenu();
		g = mm.mainMenu = N(s);
		mm.buttonChampionship = B(g); mm.buttonTimeAttack = B(g); mm.buttonTeam = B(g); mm.buttonMultiplayer = B(g); mm.buttonOptions = B(g);
		mm.kidsPos = kids; mm.characterPivot = s.transform; mm.camera2D = C<Camera>(s);
		var tc = m.stateTeamConfig = new MenuState.StateTeamConfig();
		g = tc.teamSeletionNode = N(s); g.AddComponent<Camera>();
		tc.buttonNext = B(g); tc.buttonPrev = B(g); tc.buttonOk = B(g);
		tc.characterPivot = C(s).transform; tc.kidsPos = kids; tc.rows = new Transform[3];
		// Three rows, each with four children named pos0 to pos3.
		for (int i = 0; i < 3; i++) { tc.rows[i] = C(s).transform; for (int j = 0; j < 4; j++) C(tc.rows[i].gameObject, "pos" + j); }
		tc.speakingGlobe = C(s).transform; tc.speakingGlobeText = C<BravoTextEx2D>(s);
		// textDesc and teamSprites share one three-name array, and the atlas holds the same names,
		// so team index 0 to 2 maps to sprite A to C.
		tc.textDesc = tc.teamSprites = new[] { "A", "B", "C" };
		tc.teamSprite = C<exSprite>(s); tc.teamSprite.atlas = new exAtlas("A", "B", "C");
		var ts = m.stateTrackSelect = new MenuState.StateTrackSelect();
		// Six track slots, each with a StageSelector that has a name text and locked and completed
		// nodes.
		g = ts.trackSelectNode = N(s); ts.tracks = new BoundingBoxButton[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject t = (ts.tracks[i] = B(g)).gameObject;
			StageSelector sel = t.AddComponent<StageSelector>();
			sel.nameText = C<BravoText>(t); sel.lockedNode = C(t); sel.completedNode = C(t);
		}
		ts.previousTrack = B(g); ts.nextTrack = B(g); ts.backButton = B(g); ts.pageIndexTxt = C<BravoTextEx2D>(g);
		var o = m.stateOptions = new MenuState.StateOptions();
		// The options screen uses a pause menu instantiated from UIViews.BuildPauseMenu, and its
		// back button is a new child of that menu.
		o.pauseMenu = ((GameObject)Object.Instantiate(UIViews.BuildPauseMenu())).GetComponent<PauseMenu>();
		o.backButton = B(o.pauseMenu.gameObject);
		m.stateAssynchMultiplayer = new MenuState.StateAssynchMultiplayer { assynchMultiplayerNode = N(s) };
		m.stateFacebookMultiplayer = new MenuState.StateFacebookMultiplayer { assynchMultiplayerNode = N(s) };
		s.SetActive(true);
		Engine.Frames(60);
		return m;
	}

	[Fact]
	public void ChampionshipShowsPageOne()
	{
		MenuState m = Menu();
		var ts = m.stateTrackSelect;
		// Stage 1 is marked completed, so slot 1 should show its completed node and slot 0 should
		// not.
		BB.saveGame.Stage(1).state = Blackboard.StageState.Completed;
		Tap(m.stateMainMenu.buttonChampionship);
		Assert.Same(ts, m.fsm.GetCurrentState());
		Assert.Equal(Blackboard.GameMode.Standard, BB.raceConfig.gameMode);
		Assert.Equal(8, BB.raceConfig.nCars);
		// Championship races 8 cars and shows page 1 of 2, with no previous button on the first
		// page.
		Assert.Equal("1/2", ts.pageIndexTxt.text);
		Assert.False(ts.previousTrack.gameObject.activeSelf);
		Assert.True(S(ts.tracks[1]).completedNode.activeSelf);
		Assert.False(S(ts.tracks[0]).completedNode.activeSelf);
	}

	[Fact]
	public void TimeAttackPagesByScene()
	{
		MenuState m = Menu();
		var ts = m.stateTrackSelect;
		Tap(m.stateMainMenu.buttonTimeAttack);
		Tap(ts.nextTrack);
		// Page 2 of 3 starts at stage 3 and hides slot 3, so time-attack pages hold three stages
		// each.
		Assert.Equal("2/3", ts.pageIndexTxt.text);
		Assert.Equal(3, S(ts.tracks[0]).stageIdx);
		Assert.False(ts.tracks[3].gameObject.activeSelf);
	}

	[Fact]
	public void TeamWrapsAndOkSavesIt()
	{
		MenuState m = Menu();
		var tc = m.stateTeamConfig;
		Tap(m.stateMainMenu.buttonTeam);
		// Prev from the first team wraps to the last, C. Two Nexts then wrap to the first team and
		// on to the second, which Ok saves as Team.Blue.
		Tap(tc.buttonPrev);
		Assert.Equal("C", tc.teamSprite.spriteName);
		Tap(tc.buttonNext);
		Tap(tc.buttonNext);
		Tap(tc.buttonOk);
		BB.Load();
		Assert.Equal(Blackboard.Team.Blue, BB.saveGame.team);
	}

	[Fact]
	public void TrackSlotLoadsItsStage()
	{
		MenuState m = Menu();
		Tap(m.stateMainMenu.buttonTimeAttack);
		// Slot 1 of the first time-attack page loads race_f1 with circuit 1 and no CPU cars.
		Tap(m.stateTrackSelect.tracks[1]);
		Assert.Equal("race_f1", Application.loadedLevelName);
		Assert.Equal(1, BB.raceConfig.circuitIdx);
		Assert.Empty(BB.raceConfig.CPUCars);
	}

	[Fact]
	public void OptionsBackSaves()
	{
		MenuState m = Menu();
		PauseMenu p = m.stateOptions.pauseMenu;
		Tap(m.stateMainMenu.buttonOptions);
		// One toggle of the control type reads back as Finger after Back and a reload, so Back
		// both returns to the main menu and saves.
		Tap(p.toggleControlButton);
		Tap(m.stateOptions.backButton);
		Assert.Same(m.stateMainMenu, m.fsm.GetCurrentState());
		BB.Load();
		Assert.Equal(SaveGame.GameConfig.ControlType.Finger, BB.saveGame.gameConfig.controlType);
	}
}
