/*
 * Runs a game's front-end menus as a finite-state machine. Each screen is a serializable nested
 * FSM.State, set up in the inspector and given this MonoBehaviour as owner through Init in Start.
 * Most screens follow the same cycle: Enter plays a slide-in flow, buttons are subscribed only
 * when that flow completes, a touch sets nextState and unsubscribes every button before the
 * slide-out plays, and the slide-out's completion calls ChangeState. The states share the owner's
 * camera, the selected team index kidIdx, and a cached match list that RefreshMatches fills and
 * announces through two events. Save data and race settings pass between screens through
 * Blackboard.Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MenuState : MonoBehaviour {
	/// <summary>
	/// 3D camera that several states ease toward a target position every frame in Execute.
	/// </summary>
	public Camera cam;
	public FSM fsm;
	
	[Serializable]
	public class StateMainMenu : FSM.State{
						
		public GameObject mainMenu;
		public BoundingBoxButton buttonChampionship, buttonTimeAttack, buttonTeam, buttonMultiplayer, buttonOptions;
		/// <summary>
		/// Null while the screen accepts input. A chosen destination is stored here, and Execute
		/// stops moving the camera once it is set.
		/// </summary>
		FSM.State nextState;
		MenuState owner;
		GoTweenFlow animIn, animOut;
		
		/// <summary>
		/// Seconds left before Execute starts tracking the camera target. Enter resets it to 0.5.
		/// </summary>
		float waitCameratime = 0;
		
		public Transform[] kidsPos;
		public Transform characterPivot;
		public Camera camera2D;
		
		/// <summary>
		/// Snaps the camera to the same target that Execute later eases toward, with the same
		/// arguments, and builds the in/out flows from the node's HUDGuide.
		/// </summary>
		public void Init (MenuState _owner) {
			owner = _owner;
			
			mainMenu.SetActive(false);
			owner.cam.transform.position = TRN2Utils.GetCameraPosToFitObj(owner.cam, 
								camera2D.WorldToViewportPoint(characterPivot.position),
								kidsPos[owner.kidIdx].position, 15);
			TRN2Utils.CreateHUDGuideAnims(mainMenu.GetComponent<HUDGuide>(), 
			                               out animIn, out animOut );
			animIn.setOnCompleteHandler((c) => {OnAnimInEnd();});
			animOut.setOnCompleteHandler((c) => {OnAnimOutEnd();});
		}
		
		override public void Enter() {
			animIn.restart(true);
			mainMenu.SetActive(true);
			nextState = null;
			waitCameratime = 0.5f;
		}
		
		public void OnAnimInEnd() {
			// Buttons are wired only after the slide-in completes, so touches during the animation
			// are not handled.
			buttonChampionship.onTouch += OnButtonTouch;
			buttonTimeAttack.onTouch += OnButtonTouch;
			buttonMultiplayer.onTouch += OnButtonTouch;
			buttonTeam.onTouch += OnButtonTouch;
			buttonOptions.onTouch += OnButtonTouch;
		}
		
		override public void Execute() {
			waitCameratime -= Time.deltaTime;
			if (nextState == null && waitCameratime < 0) {
				Vector3 nextCamPos = TRN2Utils.GetCameraPosToFitObj(owner.cam, 
								camera2D.WorldToViewportPoint(characterPivot.position),
								 kidsPos[owner.kidIdx].position, 15);
				// Moves a fraction deltaTime*5 of the remaining distance each frame, giving an
				// ease-out. At 60 fps (deltaTime about 0.0167) that is about 8.3% of the gap per
				// frame.
				owner.cam.transform.position += (nextCamPos - owner.cam.transform.position) * Time.deltaTime * 5;
			}
		}
		
		/// <summary>
		/// Championship and time attack write gameMode and nCars (Standard with 8 cars, TimeTrial
		/// with 1) before switching, because StateTrackSelect reads gameMode in SetPage and
		/// NumPages. An unrecognised button leaves nextState null, so nothing is unsubscribed.
		/// </summary>
		public void OnButtonTouch(BoundingBoxButton _button) {
			if ( _button == buttonChampionship) {
				nextState = owner.stateTrackSelect;
				Blackboard.Instance.raceConfig.gameMode = Blackboard.GameMode.Standard;
				Blackboard.Instance.raceConfig.nCars = 8;
			} else if ( _button == buttonTimeAttack) {
				nextState = owner.stateTrackSelect;
				Blackboard.Instance.raceConfig.gameMode = Blackboard.GameMode.TimeTrial;
				Blackboard.Instance.raceConfig.nCars = 1;
			} else if ( _button == buttonTeam) {
				nextState = owner.stateTeamConfig;
			} else if ( _button == buttonMultiplayer) {
				nextState = owner.stateAssynchMultiplayer;
			} else if ( _button == buttonOptions) {
				nextState = owner.stateOptions;
			}
			
			// Unsubscribing before the slide-out stops a second touch from replacing nextState
			// while the animation runs. animOut's completion handler then calls OnAnimOutEnd.
			if (nextState != null) {
				buttonChampionship.onTouch -= OnButtonTouch;
				buttonTimeAttack.onTouch -= OnButtonTouch;
				buttonMultiplayer.onTouch -= OnButtonTouch;
				buttonTeam.onTouch -= OnButtonTouch;
				buttonOptions.onTouch -= OnButtonTouch;
				animOut.restart(true);
			}
		}
		
		
		public void OnAnimOutEnd() {
			mainMenu.SetActive(false);
			// Hides the node only after the slide-out has finished, then hands the chosen state to
			// the FSM.
			ChangeState(nextState);
		}
	}
	
	
	[Serializable]
	public class StateTeamConfig : FSM.State{
		
		GoTweenFlow showCarsAnim, hideCarsAnim;
		const float animGap = 0.05f, animLength = 0.15f;
		
		public GameObject teamSeletionNode;
		public Transform characterPivot;
		public BoundingBoxButton buttonNext, buttonPrev, buttonOk;
		FSM.State nextState;
		
		public Transform[] kidsPos;
		public Transform[] rows;
		public Transform speakingGlobe;
		public BravoTextEx2D speakingGlobeText;
		public string[] textDesc;
		
		public string[] teamSprites;
		public exSprite teamSprite;
		/// <summary>
		/// 3x4 grid of the "pos0".."pos3" children of the first three rows, filled in Init.
		/// </summary>
		Transform[,] cars;
		float waitCameratime = 0;
		
		MenuState owner;
		GoTweenFlow animIn, animOut;
		Camera hudCamera;

		public void Init (MenuState _owner) {
			owner = _owner;
			
			// Needs rows to hold at least three entries, each with children named pos0 to pos3.
			// Every found transform is scaled to zero.
			cars = new Transform[3,4];
			for (int i = 0; i < 3; i++) {
				for (int j = 0; j < 4; j++) {
					cars[i,j] = rows[i].FindChild("pos" + j);
					cars[i,j].localScale = Vector3.zero;
				}
			}
			teamSeletionNode.SetActive(false);
			// Camera on the team node, used in Execute to project characterPivot into viewport
			// space.
			hudCamera = teamSeletionNode.GetComponent<Camera>();
			TRN2Utils.CreateHUDGuideAnims(teamSeletionNode.GetComponent<HUDGuide>(), 
			                               out animIn, out animOut );
			animIn.setOnCompleteHandler((c) => {OnAnimInEnd();});
			animOut.setOnCompleteHandler((c) => {OnAnimOutEnd();});
			
			// From here on, characterPivot refers to the inspector-assigned transform's parent, so
			// Execute projects the parent's position.
			characterPivot = characterPivot.parent;
		}
		
		override public void Enter() {
			animIn.restart(true);
			teamSeletionNode.SetActive(true);
			nextState = null;
			waitCameratime = 0.5f;
			// The globe starts at zero scale, so SetUpTeam's first shrink step has nothing visible
			// to shrink.
			speakingGlobe.localScale = Vector3.zero;
			SetUpTeam ();
		}
		
		public void OnAnimInEnd() {
			buttonNext.onTouch += OnButtonTouch;
			buttonPrev.onTouch += OnButtonTouch;
			buttonOk.onTouch += OnButtonTouch;
		}
		
		override public void Execute() {
			waitCameratime -= Time.deltaTime;
			if (nextState == null && waitCameratime < 0) {
				Vector3 nextCamPos = TRN2Utils.GetCameraPosToFitObj(owner.cam, 
								hudCamera.WorldToViewportPoint(characterPivot.position),
								kidsPos[owner.kidIdx].position, 10);
				owner.cam.transform.position += (nextCamPos - owner.cam.transform.position) * Time.deltaTime * 5;
			}
		}
		
		public void OnButtonTouch(BoundingBoxButton _button) {
			if (_button == buttonNext) {
				// The result is reduced by BravoMaths.Mod against kidsPos.Length. teamSprites and
				// textDesc are indexed with the same kidIdx in SetUpTeam, so they need at least as
				// many entries as kidsPos.
				owner.kidIdx = BravoMaths.Mod(owner.kidIdx + 1, kidsPos.Length);
				SetUpTeam ();
			} else if (_button == buttonPrev) {
				owner.kidIdx = BravoMaths.Mod(owner.kidIdx - 1, kidsPos.Length);
				SetUpTeam ();
			} else if (_button == buttonOk) {
				// Persists the index as a Blackboard.Team value. Start casts it back to int on the
				// next load.
				Blackboard.Instance.saveGame.team = (Blackboard.Team)owner.kidIdx;
				Blackboard.Instance.Save();
				nextState = owner.stateMainMenu;
			}
			if (nextState != null) {
				buttonNext.onTouch -= OnButtonTouch;
				buttonPrev.onTouch -= OnButtonTouch;
				buttonOk.onTouch -= OnButtonTouch;
				
				animOut.restart(true);
			}
		}
		
		public void OnAnimOutEnd() {
			teamSeletionNode.SetActive(false);
			ChangeState(nextState);
		}
		
		/// <summary>
		/// Sets the team sprite by looking up its name in the sprite's own atlas. It then chains
		/// two 0.3 s tweens: the globe shrinks, its text key is swapped in the first tween's
		/// onComplete, and it grows back, so the text changes while the globe is hidden. Each call
		/// builds and plays a new chain.
		/// </summary>
		void SetUpTeam () {
			
			teamSprite.SetSprite(teamSprite.atlas, teamSprite.atlas.GetIndexByName(teamSprites[owner.kidIdx]));
			
			GoTweenChain anim = new GoTweenChain();
			anim.append(new GoTween(
			    speakingGlobe, 0.3f, new GoTweenConfig().
			    scale(0f).setEaseType(GoEaseType.QuintOut).onComplete(c => 
			    { speakingGlobeText.SetKey(textDesc[owner.kidIdx]); })
			    )
			);
			anim.append(new GoTween(
			    speakingGlobe, 0.3f, new GoTweenConfig().
			    scale(1f).setEaseType(GoEaseType.QuintOut)
			    )
			);
			anim.play();
		}
	}

	
	[Serializable]
	public class StateTrackSelect : FSM.State{
		
		/// <summary>
		/// Zero-based page shown. In Standard mode it is a block of six stages; in TimeTrial mode
		/// it is the scene value that stages are filtered by.
		/// </summary>
		int trackPage = 0;
		FSM.State nextState;
		
		public GameObject trackSelectNode;
		public BoundingBoxButton[] tracks; 
		public BoundingBoxButton previousTrack, nextTrack, backButton;
		public BravoTextEx2D pageIndexTxt;
		
		GoTweenFlow animIn, animOut;
		Camera hudCamera;
		MenuState owner;
		
		Vector3 camPos;
		
		public void Init (MenuState _owner) {
			owner = _owner;
			trackSelectNode.SetActive(false);
			// Records the camera position at Init time. Start calls this Init before
			// StateMainMenu.Init repositions the camera, so this is the camera's scene position.
			camPos = owner.cam.transform.position;
			TRN2Utils.CreateHUDGuideAnims(trackSelectNode.GetComponent<HUDGuide>(), 
			                               out animIn, out animOut );
			animIn.setOnCompleteHandler((c) => {OnAnimInEnd();});
			animOut.setOnCompleteHandler((c) => {OnAnimOutEnd();});
		}
		
		override public void Enter() {
			animIn.restart(true);
			nextState = null;
			trackSelectNode.SetActive(true);
			// Each entry starts again from the first page.
			SetPage(0);
		}
		
		public void OnAnimInEnd() {
			foreach (BoundingBoxButton t in tracks) {
				t.onTouch += OnButtonTouch;
			}
			previousTrack.onTouch += OnButtonTouch;
			nextTrack.onTouch += OnButtonTouch;
			backButton.onTouch += OnButtonTouch;
		}
		
		override public void Execute() {
			if (nextState == null) {
				owner.cam.transform.position += (camPos - owner.cam.transform.position) * Time.deltaTime * 5;
			}
		}
		
		/// <summary>
		/// Arrow touches wrap the page through BravoMaths.Mod with NumPages. Any other non-back
		/// button is treated as a track: its index in tracks is found by reference, and the
		/// stageIdx that SetPage stored on its StageSelector is passed to LoadCircuit. nextState
		/// stays null in that case, so handlers remain subscribed.
		/// </summary>
		public void OnButtonTouch(BoundingBoxButton _button) {
			if (_button == previousTrack) {
				SetPage(BravoMaths.Mod(trackPage - 1, NumPages()));
			} else if (_button == nextTrack) {
				SetPage(BravoMaths.Mod(trackPage + 1, NumPages()));
			} else if ( _button == backButton) {
				nextState = owner.stateMainMenu;
			} else {
				int trackIdx;
				for (trackIdx = 0; trackIdx < tracks.Length; trackIdx++) {
					if (tracks[trackIdx] == _button) {
						break;
					}
				}
				
				StageSelector selector = tracks[trackIdx].GetComponent<StageSelector>();
				TRN2Utils.LoadCircuit(selector.stageIdx);
			}
			if (nextState != null) {
				foreach (BoundingBoxButton t in tracks) {
					t.onTouch -= OnButtonTouch;
				}
				previousTrack.onTouch -= OnButtonTouch;
				nextTrack.onTouch -= OnButtonTouch;
				backButton.onTouch -= OnButtonTouch;
				animOut.restart(true);
			}
		}

		
		public void OnAnimOutEnd() {
			trackSelectNode.SetActive(false);
			ChangeState(nextState);
		}
		
		/// <summary>
		/// Expects tracks to hold at least six buttons. In Standard mode, slot i on page p shows
		/// stage p*6+i; for example, page 1 slot 2 shows stage 8, and with 10 stages the slots for
		/// 10 and 11 are hidden. In TimeTrial mode, every stage whose scene equals the page fills
		/// the slots in order and the remaining slots up to six are hidden, so no scene may have
		/// more than six stages.
		/// </summary>
		public void SetPage(int _idx) {
			trackPage = _idx;
			// The label is 1-based; page 0 of 3 reads "1/3".
			pageIndexTxt.SetText( "" + (_idx+1) + "/" + (NumPages()) );
			// The arrows are hidden on the first and last page.
			previousTrack.gameObject.SetActive(_idx != 0);
			nextTrack.gameObject.SetActive(_idx != (NumPages() - 1));
			if (Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.Standard) {
				for (int i = 0; i < 6; ++i) {
					StageSelector selector = tracks[i].GetComponent("StageSelector") as StageSelector;
					int idx = _idx * 6 + i;
					if (idx >= Blackboard.Instance.stagesDef.stages.Count) {
						selector.gameObject.SetActive(false);
					}
					else {
						selector.gameObject.SetActive(true);
						selector.Set(Blackboard.Instance.stagesDef.stages[idx],
									Blackboard.Instance.saveGame.Stage(idx).state);
					}
					// stageIdx is written even for hidden slots.
					selector.stageIdx = idx;
				}
			} else if (Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.TimeTrial) {
				int trackIdx = 0;
				for (int i = 0; i < Blackboard.Instance.stagesDef.stages.Count; ++i) {
					if ( (int)Blackboard.Instance.stagesDef.stages[i].scene == trackPage ) {
						StageSelector selector = tracks[trackIdx].GetComponent("StageSelector") as StageSelector;
						selector.gameObject.SetActive(true);
						selector.Set(Blackboard.Instance.stagesDef.stages[i],
									Blackboard.StageState.Unlocked);
						selector.stageIdx = i;
						trackIdx++;
					}
				}
				for(; trackIdx < 6; trackIdx++ ) {
					tracks[trackIdx].gameObject.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Standard mode gives ceil(stages/6), so 13 stages make ceil(2.17) = 3 pages. TimeTrial
		/// gives one page per entry of Blackboard.trackPaths. Any other mode gives 0.
		/// </summary>
		int NumPages() {
			if (Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.Standard) {
				return Mathf.CeilToInt(Blackboard.Instance.stagesDef.stages.Count / 6.0f);
			} else if (Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.TimeTrial) {
				return Blackboard.trackPaths.Length;
			}
			return 0;
		}
	}
	
	
	/// <summary>
	/// State instances are configured in the inspector. Start calls each Init once, then picks the
	/// first state.
	/// </summary>
	public StateTeamConfig stateTeamConfig;
	public StateTrackSelect stateTrackSelect;
	public StateOptions stateOptions;
	public StateAssynchMultiplayer stateAssynchMultiplayer;
	public StateFacebookMultiplayer stateFacebookMultiplayer;
	public StateMainMenu stateMainMenu;
	
	public AudioClip music;
	
	/// <summary>
	/// Selected team index, read from the save in Start. The main menu uses it to pick the camera
	/// target, and team config changes it.
	/// </summary>
	int kidIdx = 0;
	
	/// <summary>
	/// Static, so it outlives scene reloads. Start consumes it and resets it after using it.
	/// </summary>
	public static bool jumpToMultiplayer = false;
	/// <summary>
	/// Static guard so the launched-from-push check runs only on the first Start of the process.
	/// </summary>
	static bool firstTime = true;
	
	/// <summary>
	/// Cached matches for the current user. Null means not fetched yet, and the multiplayer states
	/// call RefreshMatches when they find it null. SetParseUser resets it to null.
	/// </summary>
	private List<Match> matches;
	public List<Match> Matches
	{
		get
		{
			return matches;
		}
		set
		{
			matches = value;
		}
	}
	
	/// <summary>
	/// Set while a request is in flight, so repeated calls to RefreshMatches are ignored until a
	/// callback clears it.
	/// </summary>
	private bool refresingMatches = false;

	// Use this for initialization
	void Start () {
		Blackboard.Instance.Load();
		// Init order below matters: StateTrackSelect and StateAssynchMultiplayer record the camera
		// position in their Init, so they must run before StateMainMenu.Init moves the camera.
		kidIdx = (int)Blackboard.Instance.saveGame.team;
		
		MusicManager.Instance.Play(music);
		// The FSM component is added at runtime and replaces whatever the public field held.
		fsm = gameObject.AddComponent<FSM>();
		stateTeamConfig.Init(this);
		stateTrackSelect.Init(this);
		stateOptions.Init(this);
		stateAssynchMultiplayer.Init(this);
		stateFacebookMultiplayer.Init(this);
		stateMainMenu.Init(this);
		if(firstTime)
		{
			// Sticks to true if it was already requested or if ParseCalls reports the app was
			// opened from a push notification.
			jumpToMultiplayer = jumpToMultiplayer || ParseCalls.AppLaunchedFromPush();
			firstTime = false;
		}
		if(jumpToMultiplayer) 
		{
			fsm.ChangeState(stateAssynchMultiplayer);
			jumpToMultiplayer = false;
		}
		else
		{
			fsm.ChangeState(stateMainMenu);
		}
	}
	
	/// <summary>
	/// Shows a loading popup and requests the saved user's matches. On success, the list is stored
	/// and onMatchesRefreshed is raised after the popup is dismissed. On failure,
	/// onMatchesRefreshFailed receives the message. The in-flight flag is cleared in both dismiss
	/// callbacks.
	/// </summary>
	public void RefreshMatches()
	{
		if(!refresingMatches)
		{
			refresingMatches = true;
			LoadingPopUp popUp = TRN2Utils.ShowLoadingPopUp("REFRESHING_MATCHES");
			ParseCalls.GetUserMatches(Blackboard.Instance.saveGame.parseUser, (_matches => popUp.Dismiss( () => 
			{
				matches = _matches;
				if(onMatchesRefreshed != null)
				{
					onMatchesRefreshed();
				}
				refresingMatches = false;
			})), 
			(status, code, msg) => popUp.Dismiss(() =>
			{
				if(onMatchesRefreshFailed != null)
				{
					onMatchesRefreshFailed(msg);
				}
				refresingMatches = false;
			}));
		}
	}
	
	public delegate void OnMatchesRefreshed();
	/// <summary>
	/// Subscribed by the multiplayer states in Enter and removed in their ChangeToState, so only
	/// the active screen reacts to a refresh.
	/// </summary>
	public event OnMatchesRefreshed onMatchesRefreshed;
	
	public delegate void OnMatchesRefreshedFailed(string _error);
	public event OnMatchesRefreshedFailed onMatchesRefreshFailed;
	
	[Serializable]
	public class StateOptions : FSM.State{
		FSM.State nextState;
		MenuState owner;
		
		public PauseMenu pauseMenu;
		public BoundingBoxButton backButton;

		public void Init (MenuState _owner) {
			owner = _owner;
			pauseMenu.gameObject.SetActive(false);
		}
		
		override public void Enter() {
			// Options uses PauseMenu's own animations instead of a HUDGuide flow, and wires the
			// back button straight away.
			pauseMenu.GetComponent<PauseMenu>().PlayPauseAnimIn();
			nextState = null;
			pauseMenu.gameObject.SetActive(true);
			backButton.onTouch += OnButtonTouch;
			// Subscribed on every Enter and removed once the menu has slid out.
			pauseMenu.onPauseAnimFinished += OnAnimOutEnd;
		}
		
		public void OnButtonTouch(BoundingBoxButton _button) {
			if ( _button == backButton) {
				// Saves options on leaving. The slide-out's finish event then runs OnAnimOutEnd.
				Blackboard.Instance.Save();
				nextState = owner.stateMainMenu;
			}
			if (nextState != null) {
				backButton.onTouch -= OnButtonTouch;
				pauseMenu.GetComponent<PauseMenu>().PlayPauseAnimOut();
			}
		}
		
		public void OnAnimOutEnd() {
			pauseMenu.onPauseAnimFinished -= OnAnimOutEnd;
			pauseMenu.gameObject.SetActive(false);
			ChangeState(nextState);
		}
	}
	[Serializable]
	public class StateAssynchMultiplayer : FSM.State{
		
		public GameObject assynchMultiplayerNode;
		public BoundingBoxButton backButton;
		public BoundingBoxButton newRandomMatchButton;
		public BoundingBoxButton newFriendsMatchButton;
		public GameObject multiplayerItemPrefab;
		public ScrollList scrollList;
		
		FSM.State nextState;
		GoTweenFlow animIn, animOut;
		MenuState owner;
		/// <summary>
		/// Camera position recorded at Init; Execute eases back to it.
		/// </summary>
		Vector3 camPos;
		
		public void Init (MenuState _owner) {
			owner = _owner;
			assynchMultiplayerNode.SetActive(false);
			TRN2Utils.CreateHUDGuideAnims(assynchMultiplayerNode.GetComponent<HUDGuide>(), 
			                               out animIn, out animOut );
			animIn.setOnCompleteHandler((c) => {OnAnimInEnd();});
			animOut.setOnCompleteHandler((c) => {OnAnimOutEnd();});
			camPos = owner.cam.transform.position;
		}
		
		private void OnRequestFailed(string _msg)
		{
			// The info popup's close action is routed as a back-button touch, so a failure leads
			// to the main menu through ChangeToState.
			TRN2Utils.ShowInfoPopUp(_msg, () => OnButtonTouch(backButton));
		}
		
		override public void Enter() {
			animIn.restart(true);
			nextState = null;
			assynchMultiplayerNode.SetActive(true);
			owner.onMatchesRefreshed += OnMatchesRefreshed;
			owner.onMatchesRefreshFailed += OnRequestFailed;
			// Four cases. With no saved user id, it creates a user, saves its id, subscribes to
			// the "User_" channel and starts with an empty match list without fetching. With a
			// saved id but no user object loaded this session, it fetches the user and then
			// refreshes matches. When matches is null, it refreshes. Otherwise it shows the cached
			// list.
			if(Blackboard.Instance.saveGame.parseUser == null)
			{
				LoadingPopUp popUp = TRN2Utils.ShowLoadingPopUp("LOGGING_IN");
				ParseCalls.CreateUser(null, user => 
				{
					Blackboard.Instance.saveGame.parseUser = user.objectId;
					Blackboard.Instance.Save();
					Blackboard.Instance.assynchMatchInfo.user = user;
					popUp.SetText("Subscribing to push notifications");
					ParseCalls.SubscribeToChannel("User_" + user.objectId, 
						() => popUp.Dismiss(() => 
					{
						owner.matches = new List<Match>();
						UpdateMatchesScrollList();
					}),
					(s, c, _msg) => popUp.Dismiss(()=> OnRequestFailed(_msg)));
						
				}, 
				(s, c, _msg) => popUp.Dismiss(()=> OnRequestFailed(_msg)));	
			}
			else if(Blackboard.Instance.assynchMatchInfo.user == null)
			{
				LoadingPopUp popUp = TRN2Utils.ShowLoadingPopUp("LOGGING_IN");
				ParseCalls.GetUser(Blackboard.Instance.saveGame.parseUser, user => 
				{
					Blackboard.Instance.assynchMatchInfo.user = user;
					popUp.Dismiss(() => owner.RefreshMatches());
				},
				(s, c, _msg) => 
				{
					//user Was deleted in Parse. Delete his id and start again.
					if(c == 101)
					{
						Blackboard.Instance.saveGame.parseUser = null;
					}
					popUp.Dismiss(() => OnRequestFailed(_msg));
				});
			}
			else if(owner.matches == null)
			{
				owner.RefreshMatches();
			}
			else
			{
				OnMatchesRefreshed();
			}
		}
		
		public void OnMatchesRefreshed()
		{
			UpdateMatchesScrollList();
		}
		
		/// <summary>
		/// Removes handlers from the old rows before clearing, then builds one row per match. Rows
		/// awaiting the opponent's turn are added after all the others, and every row's play button
		/// is routed to OnButtonTouch.
		/// </summary>
		private void UpdateMatchesScrollList()
		{
			UnsubscribeFromMenuItems();
			scrollList.Clear();
			List<Transform> myTurnItems = new List<Transform>();
			List<Transform> waitingItems = new List<Transform>();
			foreach(Match m in owner.matches)
			{
				MultiplayerMenu ItemObj = ((GameObject)(GameObject.Instantiate(multiplayerItemPrefab))).GetComponent<MultiplayerMenu>();
				ItemObj.Set(m);
				if(m.RaceState == Match.MatchState.AwaitingTurn)
				{
					waitingItems.Add(ItemObj.transform);
				}
				else
				{
					myTurnItems.Add(ItemObj.transform);
				}
				ItemObj.playButton.onTouch += OnButtonTouch;
			}
			
			foreach(Transform t in myTurnItems)
			{
				scrollList.AddItem(t);
			}
			foreach(Transform t in waitingItems)
			{
				scrollList.AddItem(t);
			}
		}
		
		private void UnsubscribeFromMenuItems()
		{
			// Finds the rows currently inside the list, so it has to run before scrollList.Clear.
			MultiplayerMenu[] items = scrollList.GetComponentsInChildren<MultiplayerMenu>();
			foreach(MultiplayerMenu item in items)
			{
				item.playButton.onTouch -= OnButtonTouch;
			}
		}
		
		public void OnAnimInEnd() {
			backButton.onTouch += OnButtonTouch;
			newRandomMatchButton.onTouch += OnButtonTouch;
			newFriendsMatchButton.onTouch += OnButtonTouch;
		}
		
		override public void Execute() {
			if (nextState == null) {
				owner.cam.transform.position += (camPos - owner.cam.transform.position) * Time.deltaTime * 5;
			}
		}
		
		public void OnButtonTouch(BoundingBoxButton _button) {
			
			if ( _button == backButton) {
				nextState = owner.stateMainMenu;
			} 
			else if (_button == newRandomMatchButton) {
				// A random match looks up an opponent, passing the cached matches, then creates
				// the match and loads the race scene in VsAsynch mode after the popup closes.
				// Errors only show a message and the screen stays active.
				LoadingPopUp popUp = TRN2Utils.ShowLoadingPopUp("SEARCHING_OPPONENT");
				ParseCalls.GetRandomOpponent(Blackboard.Instance.assynchMatchInfo.user, owner.matches, 
				_opponent => 
				{
					popUp.SetText("CREATING_MATCH");
					ParseCalls.CreateMatch(_opponent, 
						m => 
						{
							Blackboard.Instance.assynchMatchInfo.match = m;
							Blackboard.Instance.raceConfig.gameMode = Blackboard.GameMode.VsAsynch;
							popUp.Dismiss(() => TRN2Utils.LoadNextAssynchMultiplayerScene());
						},
						(s, c, _msg) => popUp.Dismiss(() => TRN2Utils.ShowInfoPopUp(_msg, () => { })));
				},
				(s, c, _msg) => popUp.Dismiss(() => TRN2Utils.ShowInfoPopUp(_msg, () => { })));
			}
			else if (_button == newFriendsMatchButton) {
				LoadingPopUp popUp = TRN2Utils.ShowLoadingPopUp("FACEBOOK_LOGGING_IN");
				// After a Facebook login, the result depends on the stored user's facebookId. If
				// it is empty, an existing user with that Facebook id is adopted, or else the id
				// is attached to the current user. If it matches, the screen switches directly. If
				// it differs, the user with that Facebook id is adopted, or else a new user
				// carrying it is created.
				BravoFacebookManager.Login( (loggedInUser) =>
				{
					if(string.IsNullOrEmpty(Blackboard.Instance.assynchMatchInfo.user.facebookId))
					{
						ParseCalls.GetUserWithFacebookId(loggedInUser.id, (facebookUser) => 
						{
							if(facebookUser != null)
							{
								SetParseUser(facebookUser, () => 
								{
									popUp.Dismiss(() => ChangeToState(owner.stateFacebookMultiplayer));
								},
								(_s, _c, _msg) => popUp.Dismiss(() => OnRequestFailed(_msg)));
							}
							else
							{
								ParseCalls.SetUserFacebookId(Blackboard.Instance.assynchMatchInfo.user, loggedInUser.id, 
									userUpdated => 
									{
										popUp.Dismiss(() => ChangeToState(owner.stateFacebookMultiplayer));
									},
									(_s, _c, _msg) => popUp.Dismiss(() => OnRequestFailed(_msg)));
							}
						},
						(_status, _code, _error) => popUp.Dismiss(() => OnRequestFailed(_error)));
					}
					else if(Blackboard.Instance.assynchMatchInfo.user.facebookId == loggedInUser.id)
					{
						popUp.Dismiss(() => ChangeToState(owner.stateFacebookMultiplayer));
					}
					else
					{
						ParseCalls.GetUserWithFacebookId(loggedInUser.id, (facebookdUser) => 
						{
							if(facebookdUser != null)
							{
								SetParseUser(facebookdUser, () => 
								{
									popUp.Dismiss(() => ChangeToState(owner.stateFacebookMultiplayer));
								},
								(_s, _c, _msg) => popUp.Dismiss(() => OnRequestFailed(_msg)));
							}
							else
							{
								ParseCalls.CreateUser(new User(null, loggedInUser.id).Encode(),
									(newUser) => 
									{
										SetParseUser(newUser, () => 
										{
											popUp.Dismiss(() => ChangeToState(owner.stateFacebookMultiplayer));
										},
										(_s, _c, _msg) => popUp.Dismiss(() => OnRequestFailed(_msg)));
									}, 
									(_status, _code, _msg) => popUp.Dismiss(() => OnRequestFailed(_msg)));
							}
						},
						(_status, _code, _msg) => popUp.Dismiss(() => OnRequestFailed(_msg)));
					}
				},
				(_error) => popUp.Dismiss(() => TRN2Utils.ShowInfoPopUp(_error, () => { })));
			}
			else if(_button != null) {
				Match game = _button.transform.parent.GetComponent<MultiplayerMenu>().match;
				Blackboard.Instance.assynchMatchInfo.match = game;
				Blackboard.Instance.raceConfig.gameMode = Blackboard.GameMode.VsAsynch;
				TRN2Utils.LoadNextAssynchMultiplayerScene();
			}
			
			if (nextState != null) {
				ChangeToState(nextState);
			}
		}
		
		private delegate void OnParseUserSet();
		/// <summary>
		/// Subscribes to the user's push channel first, and only on success switches the session.
		/// It drops the cached matches, which belong to the previous user, saves the id, stores the
		/// user and calls back. The next screen's Enter then sees matches as null and refreshes.
		/// </summary>
		private void SetParseUser(User _user, OnParseUserSet _onParseUserSet, HTTPRequest.OnRequestFailed _onRequestFailed)
		{
			ParseCalls.SubscribeToChannel("User_" + _user.objectId, 
				() => 
				{
					owner.matches = null;
					Blackboard.Instance.saveGame.parseUser = _user.objectId;
					Blackboard.Instance.Save();
					Blackboard.Instance.assynchMatchInfo.user = _user;
					_onParseUserSet();
				},
				_onRequestFailed);
		}
		
		/// <summary>
		/// Single exit path. It removes the event, button and row handlers and clears the list
		/// before the slide-out, so nothing reacts while leaving. OnAnimOutEnd clears the list
		/// again after the state change.
		/// </summary>
		private void ChangeToState(FSM.State _state)
		{
			nextState = _state;
			owner.onMatchesRefreshed -= OnMatchesRefreshed;
			owner.onMatchesRefreshFailed -= OnRequestFailed;
			backButton.onTouch -= OnButtonTouch;
			newRandomMatchButton.onTouch -= OnButtonTouch;
			newFriendsMatchButton.onTouch -= OnButtonTouch;
			UnsubscribeFromMenuItems();
			scrollList.Clear();
			animOut.restart(true);
		}
		
		public void OnAnimOutEnd() {
			assynchMultiplayerNode.SetActive(false);
			ChangeState(nextState);
			scrollList.Clear();
		}
		
	}
	
	[Serializable]
	public class StateFacebookMultiplayer : FSM.State{
		
		public GameObject assynchMultiplayerNode;
		public BoundingBoxButton backButton;
		public GameObject multiplayerItemPrefab;
		public ScrollList scrollList;
		
		FSM.State nextState;
		GoTweenFlow animIn, animOut;
		MenuState owner;
		
		public void Init (MenuState _owner) {
			owner = _owner;
			assynchMultiplayerNode.SetActive(false);
			TRN2Utils.CreateHUDGuideAnims(assynchMultiplayerNode.GetComponent<HUDGuide>(), 
			                               out animIn, out animOut );
			animIn.setOnCompleteHandler((c) => {OnAnimInEnd();});
			animOut.setOnCompleteHandler((c) => {OnAnimOutEnd();});
		}
		
		private void OnRequestFailed(string _msg)
		{
			// Unlike the random-match screen, a failure here closes back to the main menu.
			TRN2Utils.ShowInfoPopUp(_msg, () => ChangeToState(owner.stateMainMenu));
		}
		
		override public void Enter() {
			animIn.restart(true);
			nextState = null;
			assynchMultiplayerNode.SetActive(true);
			owner.onMatchesRefreshed += OnMatchesRefreshed;
			owner.onMatchesRefreshFailed += OnRequestFailed;
			// Uses cached matches when present; otherwise the list is built from
			// OnMatchesRefreshed once the refresh succeeds.
			if(owner.matches != null)
			{
				RefreshFriendsList();
			}
			else
			{
				owner.RefreshMatches();
			}
		}
		
		public void OnMatchesRefreshed()
		{
			RefreshFriendsList();
		}
		
		/// <summary>
		/// Returns the first cached match in which either player's facebookId equals the friend's
		/// id, or null. It reads owner.matches, so it needs the cache to be filled.
		/// </summary>
		private Match GetMatchWithOpponent(IFacebook.FriendData _friend){
			foreach(Match m in owner.matches){
				if(m.player0.user.facebookId == _friend.id || m.player1.user.facebookId == _friend.id)
				{
					return m;
				}
			}
			return null;
		}
		
		/// <summary>
		/// The friend list arrives asynchronously. Each callback rebuilds the whole list, with one
		/// row per friend showing either the existing match or the bare friend data.
		/// </summary>
		public void RefreshFriendsList()
		{
			BravoFacebookManager.RetrieveFriends((_friends) =>
			{
				UnsubscribeFromMenuItems();
				scrollList.Clear();
				foreach(IFacebook.FriendData friend in _friends)
				{
					MultiplayerMenu item = ((GameObject)(GameObject.Instantiate(multiplayerItemPrefab))).GetComponent<MultiplayerMenu>();
					Match m = GetMatchWithOpponent(friend);
					if(m != null)
					{
						item.Set(m);
					}
					else
					{
						item.Set(friend);
					}
					item.playButton.onTouch += OnButtonTouch;
					scrollList.AddItem(item.transform);
				}
			},
			(_error) => OnRequestFailed(_error));
		}
		private void UnsubscribeFromMenuItems()
		{
			MultiplayerMenu[] items = scrollList.GetComponentsInChildren<MultiplayerMenu>();
			foreach(MultiplayerMenu item in items)
			{
				item.playButton.onTouch -= OnButtonTouch;
			}
		}
		public void OnAnimInEnd() {
			backButton.onTouch += OnButtonTouch;
		}
		
		public void OnButtonTouch(BoundingBoxButton _button) {
			
			if ( _button == backButton) {
				// Back returns to the match list rather than the main menu.
				nextState = owner.stateAssynchMultiplayer;
			} 
			else {
				// A row with a match loads it. A friend without the app installed gets an invite
				// dialog. Otherwise the friend's user is looked up and a match is created; a null
				// opponent reports the ASSYNCH_USER_NOT_REGISTERED key.
				MultiplayerMenu multiplayerMenuItem = _button.transform.parent.GetComponent<MultiplayerMenu>();
				if( multiplayerMenuItem.match != null) {
					Blackboard.Instance.assynchMatchInfo.match = multiplayerMenuItem.match;
					Blackboard.Instance.raceConfig.gameMode = Blackboard.GameMode.VsAsynch;
					TRN2Utils.LoadNextAssynchMultiplayerScene();
				} else if ( ! multiplayerMenuItem.facebookData.installed) {
					Blackboard.Instance.assynchMatchInfo.user.GetUserName((userName)=>
					{
						string msg = LocalizationManager.getInstance().GetText("FACEBOOK_INVITE_FRIEND");
						// The localized caption uses "%" as the name slot; "% challenges you" with
						// the name "Racer" becomes "Racer challenges you".
						msg = msg.Replace("%", userName);
						Dictionary<string, string> parameters;
						parameters = new Dictionary<string, string>(){
							{"link", "http://ads.example/v2/trn2/TRN2Redirection.html"},
							{"name", "Touch Racing 2"},
							{"picture", "http://ads.example/v2/trn2/TRN2Icon.png"},
							{"caption", msg},
							{"to", multiplayerMenuItem.facebookData.id}
						};
						
						BravoFacebookManager.ShowDialog("stream.publish", parameters);
					});
					
				} else {
					LoadingPopUp popUp = TRN2Utils.ShowLoadingPopUp("CREATING_MATCH");
					ParseCalls.GetUserWithFacebookId(multiplayerMenuItem.facebookData.id,
					_opponent =>
					{
						if(_opponent == null) {
							popUp.Dismiss(() => OnRequestFailed("ASSYNCH_USER_NOT_REGISTERED"));
							return;
						}
						ParseCalls.CreateMatch(_opponent,
							m =>
							{
								Blackboard.Instance.assynchMatchInfo.match = m;
								Blackboard.Instance.raceConfig.gameMode = Blackboard.GameMode.VsAsynch;
								popUp.Dismiss(() => TRN2Utils.LoadNextAssynchMultiplayerScene());
							},
							(s, c, _msg) => popUp.Dismiss(() => OnRequestFailed(_msg)));
					},
					(s, c, _msg) => popUp.Dismiss(() => OnRequestFailed(_msg)));
				}
			}
			if (nextState != null) {
				ChangeToState(nextState);
			}
		}
		
		private void ChangeToState(FSM.State _nextState)
		{
			nextState = _nextState;
			owner.onMatchesRefreshed -= OnMatchesRefreshed;
			owner.onMatchesRefreshFailed -= OnRequestFailed;
			backButton.onTouch -= OnButtonTouch;
			UnsubscribeFromMenuItems();
			animOut.restart(true);
		}
		
		public void OnAnimOutEnd() {
			assynchMultiplayerNode.SetActive(false);
			ChangeState(nextState);
			scrollList.Clear();
		}
		
	}
}
