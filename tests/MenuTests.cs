using UnityEngine;
using Xunit;

public class MenuTests
{
	static GameObject C(GameObject _p, string _n = "c") { GameObject g = new GameObject(_n); g.transform.parent = _p.transform; return g; }
	static T C<T>(GameObject _p) where T : Component { return C(_p).AddComponent<T>(); }
	static GameObject N(GameObject _p) { GameObject g = C(_p); g.AddComponent<HUDGuide>(); return g; }
	static BoundingBoxButton B(GameObject _p) { GameObject g = C(_p); g.AddComponent<BoxCollider>(); return g.AddComponent<BoundingBoxButton>(); }
	static void Tap(BoundingBoxButton _b) { InputManager.TouchDown(_b, Vector3.zero); InputManager.TouchUp(_b, Vector3.zero); Engine.Frames(120); }

	// The menu scene: every screen MenuState.Start sets up, then its slide-in.
	static MenuState Menu()
	{
		TestHost.Reset();
		TestHost.NewBlackboard();
		GameObject s = new GameObject("Menu");
		s.SetActive(false);
		MenuState m = s.AddComponent<MenuState>();
		m.cam = C<Camera>(s);
		Transform[] kids = { C(s).transform, C(s).transform, C(s).transform };
		var mm = m.stateMainMenu = new MenuState.StateMainMenu();
		mm.mainMenu = N(s);
		mm.buttonChampionship = B(mm.mainMenu); mm.buttonTimeAttack = B(mm.mainMenu); mm.buttonTeam = B(mm.mainMenu);
		mm.buttonMultiplayer = B(mm.mainMenu); mm.buttonOptions = B(mm.mainMenu);
		mm.kidsPos = kids; mm.characterPivot = s.transform; mm.camera2D = C<Camera>(s);
		var tc = m.stateTeamConfig = new MenuState.StateTeamConfig();
		tc.teamSeletionNode = N(s); tc.teamSeletionNode.AddComponent<Camera>();
		tc.characterPivot = C(s).transform;
		tc.buttonNext = B(tc.teamSeletionNode); tc.buttonPrev = B(tc.teamSeletionNode); tc.buttonOk = B(tc.teamSeletionNode);
		tc.kidsPos = kids; tc.rows = new Transform[3];
		for (int i = 0; i < 3; i++) { tc.rows[i] = C(s).transform; for (int j = 0; j < 4; j++) C(tc.rows[i].gameObject, "pos" + j); }
		tc.speakingGlobe = C(s).transform; tc.speakingGlobeText = C<BravoTextEx2D>(s);
		tc.textDesc = tc.teamSprites = new[] { "A", "B", "C" };
		tc.teamSprite = C<exSprite>(s); tc.teamSprite.atlas = new exAtlas("A", "B", "C");
		var ts = m.stateTrackSelect = new MenuState.StateTrackSelect();
		ts.trackSelectNode = N(s); ts.tracks = new BoundingBoxButton[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject t = (ts.tracks[i] = B(ts.trackSelectNode)).gameObject;
			StageSelector sel = t.AddComponent<StageSelector>();
			sel.nameText = C<BravoText>(t); sel.lockedNode = C(t); sel.completedNode = C(t);
		}
		ts.previousTrack = B(ts.trackSelectNode); ts.nextTrack = B(ts.trackSelectNode); ts.backButton = B(ts.trackSelectNode);
		ts.pageIndexTxt = C<BravoTextEx2D>(ts.trackSelectNode);
		m.stateOptions = new MenuState.StateOptions();
		m.stateOptions.pauseMenu = ((GameObject)Object.Instantiate(UIViews.BuildPauseMenu())).GetComponent<PauseMenu>();
		m.stateOptions.backButton = B(m.stateOptions.pauseMenu.gameObject);
		m.stateAssynchMultiplayer = new MenuState.StateAssynchMultiplayer { assynchMultiplayerNode = N(s) };
		m.stateFacebookMultiplayer = new MenuState.StateFacebookMultiplayer { assynchMultiplayerNode = N(s) };
		s.SetActive(true);
		Engine.Frames(60);
		return m;
	}

	[Fact]
	public void ChampionshipOpensPageOneOfTrackSelect()
	{
		MenuState m = Menu();
		Tap(m.stateMainMenu.buttonChampionship);
		var ts = m.stateTrackSelect;
		Assert.Same(ts, m.fsm.GetCurrentState());
		Assert.Equal(Blackboard.GameMode.Standard, Blackboard.Instance.raceConfig.gameMode);
		Assert.Equal(8, Blackboard.Instance.raceConfig.nCars);
		Assert.Equal("1/2", ts.pageIndexTxt.text);
		Assert.False(ts.previousTrack.gameObject.activeSelf);
		Assert.True(ts.nextTrack.gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TimeAttackPagesByScene()
	{
		MenuState m = Menu();
		Tap(m.stateMainMenu.buttonTimeAttack);
		var ts = m.stateTrackSelect;
		Assert.Equal(1, Blackboard.Instance.raceConfig.nCars);
		Tap(ts.nextTrack);
		Assert.Equal("2/3", ts.pageIndexTxt.text);
		Assert.Equal(3, ts.tracks[0].GetComponent<StageSelector>().stageIdx);
		Assert.Equal(5, ts.tracks[2].GetComponent<StageSelector>().stageIdx);
		Assert.False(ts.tracks[3].gameObject.activeSelf);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TeamWrapsAndOkSavesIt()
	{
		MenuState m = Menu();
		var tc = m.stateTeamConfig;
		Tap(m.stateMainMenu.buttonTeam);
		for (int i = 0; i < 4; i++) Tap(tc.buttonNext);
		Assert.Equal("B", tc.teamSprite.spriteName);
		Tap(tc.buttonOk);
		Assert.Same(m.stateMainMenu, m.fsm.GetCurrentState());
		Blackboard.Instance.Load();
		Assert.Equal(Blackboard.Team.Blue, Blackboard.Instance.saveGame.team);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TrackSlotLoadsItsStage()
	{
		MenuState m = Menu();
		var ts = m.stateTrackSelect;
		Tap(m.stateMainMenu.buttonChampionship);
		Blackboard.Instance.saveGame.Stage(7).state = Blackboard.StageState.Completed;
		Tap(ts.nextTrack);
		Assert.True(ts.tracks[1].GetComponent<StageSelector>().completedNode.activeSelf);
		Assert.False(ts.tracks[3].gameObject.activeSelf);
		Tap(ts.tracks[1]);
		Assert.Equal("race_water", Application.loadedLevelName);
		Assert.Equal(1, Blackboard.Instance.raceConfig.circuitIdx);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void OptionsBackSavesAndReturns()
	{
		MenuState m = Menu();
		PauseMenu p = m.stateOptions.pauseMenu;
		Tap(m.stateMainMenu.buttonOptions);
		Assert.True(p.gameObject.activeSelf);
		Tap(p.toggleControlButton);
		Tap(m.stateOptions.backButton);
		Assert.False(p.gameObject.activeSelf);
		Assert.Same(m.stateMainMenu, m.fsm.GetCurrentState());
		Blackboard.Instance.Load();
		Assert.Equal(SaveGame.GameConfig.ControlType.Finger, Blackboard.Instance.saveGame.gameConfig.controlType);
		Assert.Empty(Engine.exceptions);
	}
}
