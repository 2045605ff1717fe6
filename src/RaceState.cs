/*
 * Sets up and runs one race scene: it activates the selected circuit, spawns CPU cars, ghost
 * replays and the player's car, then moves through nested state classes (debug menu, countdown,
 * race, pause, car reset, race end) held by an FSM component. Each state keeps a back-reference to
 * this RaceState and must be given it through Init in Start before the first ChangeState.
 * LapCounter events report finished laps and cars leaving the circuit; these decide results,
 * rewards and saved progress for each game mode. In asynchronous versus mode, ghosts are recorded
 * or replayed as base64 data and the match is uploaded through ParseCalls. Shared settings and
 * progress are read from and written to Blackboard.Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class RaceState : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so other components can reach the running race from their own Start; each new
	/// RaceState overwrites it.
	/// </summary>
	public	static RaceState			instance;
			/// <summary>
			/// Filled in Start in grid order, so car i starts at goal slot i, and SetRaceHandicap
			/// links each car to its neighbours by index. It is an empty array when no circuit is
			/// active.
			/// </summary>
			GameObject[]				carsCPU;
	[HideInInspector]
	public	GameObject					carUser;
			/// <summary>
			/// Filled by CreateGhostPlayer in creation order. TimeTrial compares against element 0,
			/// and the watching-results branch of FinishAssynchMatch indexes it by player and
			/// opponent index.
			/// </summary>
			List<GhostPlayer>			carsGhost			= new List<GhostPlayer>();
	public	List<string>				cpuNames;
			/// <summary>
			/// Next index into cpuNames for getCPUName; -1 means no starting name has been picked
			/// yet.
			/// </summary>
			int							currentName			= -1;
	public	GameObject					countdownPrefab;
	public	GameObject					pauseMenuPrefab;
	public	GameObject					DisplayPrefab;
	public	GameObject					goalPrefab;
	public	Blackboard.ScenarioType		scenarioType;
	public	CircuitConf[]				circuits;
	public	AudioClip					music;

	
	/// <summary>
	/// Added as a component in Start and null until then, which is why OnApplicationPause checks
	/// it.
	/// </summary>
	private	FSM							fsm;
	/// <summary>
	/// The state objects are serialized so their inspector fields (such as debugMenuPrefab) can be
	/// set; each one only works after its Init has been called from Start.
	/// </summary>
	public	StateCountdown				stateCountdown;
	public	StateRace					stateRace;
	public	StatePause					statePause;
	public	StateRaceEnd				stateRaceEnd;
	public	StateResetCar				stateResetCar;
	public	StateDebugMenu				stateDebugMenu;

			Circuit						circuit;
	[HideInInspector]
	public	Display						display;
			/// <summary>
			/// Seconds of race, advanced by StateRace and StateRaceEnd and set to zero by
			/// ResetRace. Finish results use its value at the moment the lap completes.
			/// </summary>
			float						raceTime;
	[HideInInspector]
	public	LapCounter					lapCounter;
	/// <summary>
	/// The player's fraction of the circuit covered, refreshed every race frame. It is static so it
	/// can be read without the instance.
	/// </summary>
	public	static float				racePercent;
	public	int							lastReward;

	/// <summary>
	/// Entered instead of the countdown when career settings are ignored. It lets player and CPU
	/// car stats and the handicap values be tuned before the race starts.
	/// </summary>
	[System.Serializable]
	public class StateDebugMenu : FSM.State
	{
		public 	GameObject				debugMenuPrefab;
		RaceState						owner;
		DebugMenu						debugMenu;

		public void Init(RaceState _owner)
		{
			owner = _owner;
			
			// The menu is instantiated once, parented under the race object and hidden until
			// Enter. Its go handler stays subscribed for the life of the scene.
			debugMenu = (GameObject.Instantiate(debugMenuPrefab) as GameObject).GetComponent<DebugMenu>();
			debugMenu.transform.parent = owner.transform;			
			debugMenu.goButton.onTouch += OnGoClicked;
			debugMenu.gameObject.SetActive(false);
		}
		
		public override void Enter()
		{
			debugMenu.gameObject.SetActive(true);
		}
		
		public void OnGoClicked(BoundingBoxButton _okButton)
		{
			// The state switch is requested before the cars are configured. All cars stay
			// kinematic until StateCountdown.Exit, so the values below apply before anything
			// moves.
			ChangeState(owner.stateCountdown);
			debugMenu.gameObject.SetActive(false);
			TRN2Utils.SetupCar(owner.carUser.GetComponent<IVehicle>(), owner.scenarioType, debugMenu.speed.val, debugMenu.acceleration.val, debugMenu.handling.val);
			foreach(GameObject cpu in owner.carsCPU)
			{
				TRN2Utils.SetupCar(cpu.GetComponent<IVehicle>(), owner.scenarioType, debugMenu.CPUspeed.val, debugMenu.CPUacceleration.val, debugMenu.CPUhandling.val);
			}
			
			// The values are written into the shared race config because SetRaceHandicap reads
			// them back from there.
			Blackboard.Instance.raceConfig.handicapSettings.handicapOffset = debugMenu.offset.val;
			Blackboard.Instance.raceConfig.handicapSettings.hardPathOffset = debugMenu.hardPathOffset.val;
			Blackboard.Instance.raceConfig.handicapSettings.minHandicap = debugMenu.minHandicap.val;
			Blackboard.Instance.raceConfig.handicapSettings.maxHandicap = debugMenu.maxHandicap.val;
			owner.SetRaceHandicap();
		}
	}
	
	/// <summary>
	/// Shows the countdown widget and polls it every frame until it reports Done. Leaving this
	/// state is what releases the cars.
	/// </summary>
	[System.Serializable]
	public class StateCountdown : FSM.State
	{
		RaceState					owner;

		public void Init(RaceState _owner)
		{
			owner = _owner;
		}
		
		public override void Enter()
		{
			owner.display.countdown.gameObject.SetActive(true);
		}
	
		public override void Execute()
		{
			if(owner.display.countdown.Done())
			{
				ChangeState(owner.stateRace);
			}
		}
		
		/// <summary>
		/// Exit is the real start of the race. CPU, ghost and player bodies stop being kinematic,
		/// and recording and ghost playback are unpaused in the same step, so recorded and replayed
		/// runs share one start instant.
		/// </summary>
		public override void Exit()
		{
			foreach(GameObject cpu in owner.carsCPU)
			{
				cpu.rigidbody.isKinematic = false;
			}
			
			foreach(GhostPlayer g in owner.carsGhost)
			{
				g.rigidbody.isKinematic	= false;
			}
			
			// carUser is null when watching results, where only the two ghosts race.
			if(owner.carUser != null)
			{
				owner.carUser.rigidbody.isKinematic	= false;
				if(owner.carUser.GetComponent<GhostRecorder>() != null)
				{
					owner.carUser.GetComponent<GhostRecorder>().paused = false;
				}
			}
			
			if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.VsAsynch)
			{
				owner.display.HideAssynchMultiplayerMessage();
			}
			
			// CreateGhostPlayer leaves every ghost paused; playback starts here.
			foreach(GhostPlayer ghost in owner.carsGhost)
			{
				ghost.paused = false;
			}
		}
	}
	
	/// <summary>
	/// Counts race time and tracks the player's progress. While watching async results it shows a
	/// skip HUD instead of the pause and reset buttons; hudShown records which HUD was hooked so
	/// Exit unhooks the same one.
	/// </summary>
	[System.Serializable]
	public class StateRace : FSM.State
	{
		enum HudShown
		{
			Hud,
			HudSkip
		}
		
		RaceState							owner;
		HudShown							hudShown;
	
		public void Init(RaceState _owner)
		{
			owner = _owner;
		}
		
		public override void Enter()
    	{
    		// The normal HUD is used in every case except asynchronous versus while its match is
    		// in WatchingResults.
    		if(Blackboard.Instance.raceConfig.gameMode != Blackboard.GameMode.VsAsynch || Blackboard.Instance.assynchMatchInfo.match.RaceState != Match.MatchState.WatchingResults)
    		{
				// Handlers are added on each Enter and removed on each Exit, so coming back from
				// pause or reset does not stack duplicate subscriptions.
				owner.display.hud.pauseButton.onTouch += OnPauseClicked;
				owner.display.hud.resetButton.onTouch += OnResetClicked;
				owner.display.hud.Show();
				hudShown = HudShown.Hud;
    		}
    		else
    		{
    			owner.display.hudWatchRaceResults.SkipButton.onTouch += OnSkipRaceClicked;
    			owner.display.hudWatchRaceResults.Show();
    			hudShown = HudShown.HudSkip;
    		}
    	}
    	
    	public override void Execute()
    	{
    		owner.raceTime += Time.deltaTime;
    		owner.display.hud.SetTime(owner.raceTime);
    		
    		if(owner.carUser != null)
    		{
    			// With no player car, racePercent keeps its last value.
    			racePercent = owner.lapCounter.GetTargetData(owner.carUser.transform).GetCircuitPercent();
    		}
    	}
    	
    	public override void Exit()
    	{
    		if(hudShown == HudShown.Hud)
    		{
				owner.display.hud.pauseButton.onTouch -= OnPauseClicked;
				owner.display.hud.resetButton.onTouch -= OnResetClicked;
				owner.display.hud.Hide();
    		}
    		else
    		{
    			owner.display.hudWatchRaceResults.SkipButton.onTouch -= OnSkipRaceClicked;
    			owner.display.hudWatchRaceResults.Hide();
    		}
    	}
    	
    	public void OnPauseClicked(BoundingBoxButton _button)
    	{
    		ChangeState(owner.statePause);
    	}
    	
    	public void OnResetClicked(BoundingBoxButton _button)
    	{
    		ChangeState(owner.stateResetCar);
    	}
    	
    	public void OnSkipRaceClicked(BoundingBoxButton _button)
    	{
    		// Skipping ends the match as if nobody finished. The WatchingResults branch of
    		// FinishAssynchMatch does not read these arguments.
    		owner.FinishAssynchMatch(null, float.PositiveInfinity);
    	}
	}
	
	/// <summary>
	/// Freezes scaled time and shows the pause menu. The state is left only when the menu's out
	/// animation finishes, which unhooks every menu handler and returns to StateRace. Retry and
	/// exit load a new scene instead.
	/// </summary>
	[System.Serializable]
	public class StatePause : FSM.State
	{
		[HideInInspector]
			public	PauseMenu				pauseMenu;
			RaceState						owner;
			AudioListener					audioListener;
			Vector3							audioListenerPosition;
		
		public void Init(RaceState _owner)
		{
			owner = _owner;
			// A PauseMenu already in the scene is reused, otherwise the prefab is instantiated;
			// either way it starts hidden. Start hides its retry button in async mode, so Init
			// must run before that.
			pauseMenu = GameObject.FindObjectOfType(typeof(PauseMenu)) as PauseMenu;
			if(pauseMenu == null)
			{
				pauseMenu = (GameObject.Instantiate(owner.pauseMenuPrefab) as GameObject).GetComponent<PauseMenu>();
			}
			
			pauseMenu.gameObject.SetActive(false);
		}
		
		public override void Enter()
		{
			// A timeScale of 0 stops physics and deltaTime-driven code. Start makes Go tweens
			// timescale-independent so the menu animation still plays.
			Time.timeScale = 0.0f;
            pauseMenu.resumeButton.onTouch			+= OnResumeClicked;
            pauseMenu.exitButton.onTouch			+= OnExitClicked;
            pauseMenu.onPauseAnimFinished			+= OnPauseAnimFinished;
            pauseMenu.retryButton.onTouch			+= OnRetryClicked;
            pauseMenu.toggleControlButton.onTouch	+= OnControlTypeChanged;
            pauseMenu.toggleWheelPosition.onTouch	+= OnWheelSizeOrPositionChanged;
            pauseMenu.toggleWheelSize.onTouch		+= OnWheelSizeOrPositionChanged;
            
            pauseMenu.PlayPauseAnimIn();
			owner.display.topBar.Show();
			
			// The listener's local position is saved and then the listener is moved to a distant
			// fixed world point while paused. Exit restores the saved local position.
			audioListener = GameObject.FindObjectOfType(typeof(AudioListener)) as AudioListener;
			if(audioListener != null)
			{
				audioListenerPosition = audioListener.transform.localPosition;
				audioListener.transform.position = new Vector3(1000, 1000, 1000);
			}
		}
		
		public override void Exit()
		{
			// Saves the game on every resume, including control and wheel options toggled in the
			// menu, before time restarts.
			Blackboard.Instance.Save();
			Time.timeScale = 1.0f;
			
			if(audioListener != null)
			{
				audioListener.transform.localPosition = audioListenerPosition;
			}
		}
		
		public void OnResumeClicked(BoundingBoxButton _button)
		{
			// Resume only starts the out animation; the actual state change waits for
			// OnPauseAnimFinished.
			pauseMenu.PlayPauseAnimOut();
			owner.display.topBar.Hide();
		}
		
		public void OnRetryClicked(BoundingBoxButton _button)
		{
			owner.OnRetryClicked();
		}
		
		public void OnExitClicked(BoundingBoxButton _button)
		{
			SceneLoader.LoadScene("main_menu", false);
		}
		
		/// <summary>
		/// Removes every handler added in Enter before switching, so the next pause subscribes each
		/// one exactly once.
		/// </summary>
		public void OnPauseAnimFinished()
		{
			pauseMenu.resumeButton.onTouch				-= OnResumeClicked;
            pauseMenu.exitButton.onTouch				-= OnExitClicked;
            pauseMenu.onPauseAnimFinished				-= OnPauseAnimFinished;
            pauseMenu.retryButton.onTouch				-= OnRetryClicked;
            pauseMenu.toggleControlButton.onTouch		-= OnControlTypeChanged;
            pauseMenu.toggleWheelPosition.onTouch		-= OnWheelSizeOrPositionChanged;
            pauseMenu.toggleWheelSize.onTouch			-= OnWheelSizeOrPositionChanged;
			
			ChangeState(owner.stateRace);
		}
		
		public void OnControlTypeChanged(ToggleBoundingboxButton _button, int idx, GameObject id)
		{
			// Reapplies the control type stored in the saved game config to the display.
			owner.display.SetControl(Blackboard.Instance.saveGame.gameConfig.controlType);
		}
		
		public void OnWheelSizeOrPositionChanged(ToggleBoundingboxButton _button, int idx, GameObject id)
		{
			owner.display.SetWheel(Blackboard.Instance.saveGame.gameConfig.wheelPosition, Blackboard.Instance.saveGame.gameConfig.wheelSize);
		}
	}
	
	/// <summary>
	/// Fades the screen in, puts the player's car back through ResetCar, adds a flicker, fades out
	/// and returns to StateRace.
	/// </summary>
	[System.Serializable]
	public class StateResetCar : FSM.State
	{
		RaceState					owner;
		
		public void Init(RaceState _owner)
		{
			owner = _owner;
		}
		
		public override void Enter()
		{
			Blackboard.Instance.fader.Fade(Fader.FadeType.FadeIn, 0.5f);
			Blackboard.Instance.fader.onFadeFinish += OnFadeFinish;
		}
		
		public void OnFadeFinish(Fader.FadeType _type)
		{
			// The handler removes itself so the next reset subscribes only once.
			Blackboard.Instance.fader.onFadeFinish -= OnFadeFinish;	
			owner.ResetCar(owner.carUser);
			// The Flickering component is added on the first reset and reused after that.
			Flickering flickering = owner.carUser.GetComponent<Flickering>();
			if(flickering == null)
			{
				flickering = owner.carUser.AddComponent<Flickering>();
			}
			flickering.Set(owner.carUser, 3.0f, 0.2f);
			Blackboard.Instance.fader.Fade(Fader.FadeType.FadeOut, 0.5f);
			
			ChangeState(owner.stateRace);
		}
	}
	
	/// <summary>
	/// Waits on the results screen for a button. raceTime keeps counting here, but results already
	/// used the value captured at the finish.
	/// </summary>
	[System.Serializable]
	public class StateRaceEnd : FSM.State
	{
		RaceState owner;
		
		public void Init(RaceState _owner)
		{
			owner = _owner;
			// Runs in Start before any result exists and disables all three buttons; the finish
			// code enables the relevant ones through SetButtons.
			owner.display.rankings.SetButtons(false, false, false);
		}
		
		public override void Enter()
		{
			// One handler serves all three buttons and branches on which button was touched.
			owner.display.rankings.buttonMainMenu.onTouch	+= OnButtonTouch;
			owner.display.rankings.buttonRetry.onTouch		+= OnButtonTouch;
			owner.display.rankings.buttonNext.onTouch		+= OnButtonTouch;
			owner.display.topBar.Show();
		}
		
		public override void Execute()
		{
			owner.raceTime += Time.deltaTime;
		}
		
		public void OnButtonTouch(BoundingBoxButton _button)
		{
			if(_button == owner.display.rankings.buttonMainMenu)
			{
				SceneLoader.LoadScene("main_menu", false);
			}
			else if(_button == owner.display.rankings.buttonRetry)
			{
				owner.OnRetryClicked();
			}
			else if(_button == owner.display.rankings.buttonNext)
			{
				// In async mode this goes to the next multiplayer scene. A boss race shows a win
				// or lose popup, and a daily race with index 3 or more shows a popup, before the
				// main menu. Any other race goes straight to the main menu.
				if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.VsAsynch)
				{
					TRN2Utils.LoadNextAssynchMultiplayerScene();
				}
				else if(Blackboard.Instance.raceConfig.careerSettings.tierItem == TierNode.ItemType.Boss)
				{
					SaveGame.CareerProgression cp = Blackboard.Instance.saveGame.careerProgression;
					Blackboard.RaceConfig.CareerSettings cs = Blackboard.Instance.raceConfig.careerSettings;
					string message = "BOSS_MSG_TIER_" + cs.tier + "_CATEGORY_" + (int)owner.scenarioType + "_RACE_" + cs.raceIdx;
					// The win is inferred from progress, because OnLapCompleted increments
					// bossStage on first place. For example, with raceIdx 1 a win moves bossStage
					// from 1 to 2, and 2 > 1 selects "_WIN".
					if(cp.GetTierProgression(cs.tier).Get(owner.scenarioType).bossStage > cs.raceIdx)
					    message += "_WIN";
					else
						message += "_LOSE";
					
					CharacterPopUp.ShowBossPopUp(owner.scenarioType, cs.tier, message, delegate() 
					{
						SceneLoader.LoadScene("main_menu", false);
					});
				}
				else if(Blackboard.Instance.raceConfig.careerSettings.tierItem == TierNode.ItemType.DailyRace && Blackboard.Instance.saveGame.careerProgression.dailyRacesInfo.dailyRaceIndex >= 3)
				{
					CharacterPopUp.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "DAILY_RACES_OVER", delegate()
					{
						SceneLoader.LoadScene("main_menu", false);
					});
				}
				else
				{
					SceneLoader.LoadScene("main_menu", false);
				}
			}
		}
	}
	
		
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Start order matters. The lap counter must exist before any car is added as a target, the
	/// display must exist before the states' Init (StateRaceEnd.Init uses its rankings), and every
	/// state must be initialised before the first ChangeState. The player car is created last so
	/// that SetRaceHandicap can link CPU cars to it.
	/// </summary>
	void Start()
	{
		// At quality level 0, each Water component is removed and its mesh renderer is switched to
		// a simpler shader.
		if(QualitySettings.GetQualityLevel() == 0)
		{
			Water[] waterList = (Water[])FindObjectsOfType(typeof(Water));
			foreach(Water water in waterList)
			{
				MeshRenderer renderer = water.GetComponent<MeshRenderer>();
				renderer.material.shader = Shader.Find("TRN2/SimpleWater");
				Destroy(water);
			}
		}
		
		Go.defaultUpdateType = GoUpdateType.TimeScaleIndependentUpdate;

		// Every object already in the scene with a Vehicle component is destroyed, so only the
		// cars spawned below take part.
		UnityEngine.Object[] objs = FindObjectsOfType(typeof(GameObject));
		foreach(UnityEngine.Object obj in objs)
		{
			GameObject go = (GameObject)obj;
			if(go.GetComponent<Vehicle>() != null)
			{
				GameObject.Destroy(go);
			}
		}

		// Only the circuit at raceConfig.circuitIdx stays active. If no index matches, circuit
		// stays null and no cars or goal are created.
		for(int i = 0; i < circuits.Length; i++)
		{
			if(i == Blackboard.Instance.raceConfig.circuitIdx)
			{
				circuits[i].gameObject.SetActive(true);
				circuit = new Circuit();
				circuit.Set(circuits[i].circuit);
			}
			else
			{
				circuits[i].gameObject.SetActive(false);
			}
		}
		
		if(circuit != null)
		{
			// LookRotation(point0 - point1) points the goal's forward axis from circuit point 1
			// toward point 0.
			GameObject goal = Instantiate(goalPrefab, circuit.GetPoint(0), Quaternion.LookRotation(circuit.GetPoint(0) - circuit.GetPoint(1))) as GameObject;
			
			//Sacamos la meta por encima del terreno
			Ray ray = new Ray(goal.transform.position, Vector3.down);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit))
			{
				// Places the goal one unit short of the hit point along the downward ray. For
				// example, ground 4 units below moves the goal down 3 units, leaving it 1 unit
				// above the ground.
				goal.transform.position = ray.GetPoint(hit.distance - 1.0f);
			}
		}
		
		// The lap counter is added even with no circuit, in which case it gets a null circuit.
		lapCounter = gameObject.AddComponent<LapCounter>();
		lapCounter.circuit = circuit;
		lapCounter.onLapCompleted += OnLapCompleted;
		lapCounter.onTargetOutOfCircuit += OnTargetOutOfCircuit;
		
		// Any RaceCamera already present is removed; the display's raceCamera is used later.
		RaceCamera camera = FindObjectOfType(typeof(RaceCamera)) as RaceCamera;
		if(camera != null)
		{
			Destroy(camera.gameObject);
		}
		
		display = FindObjectOfType(typeof(Display)) as Display;
		if(display == null)
		{
			display = (Instantiate(DisplayPrefab) as GameObject).GetComponent<Display>();
		}
		
		fsm = gameObject.AddComponent<FSM>();		
		stateCountdown.Init(this);
		stateRace.Init(this);
		statePause.Init(this);
		stateRaceEnd.Init(this);
		stateResetCar.Init(this);
		stateDebugMenu.Init(this);
		
		// Grid slot for the player's car. Game modes below overwrite it, and -1 means no player
		// car is created.
		int carPos = 0;
				
		if(circuit != null)
		{
			//Create CPU cars
			carsCPU = new GameObject[Blackboard.Instance.raceConfig.CPUCars.Length];
			for(int idx = 0; idx < carsCPU.Length; idx++)
			{
				if(Blackboard.Instance.raceConfig.CPUCars[idx].carConfig == null)
				{
					// A CPU entry with no carConfig gets a random car; integer Random.Range
					// excludes its upper bound, so both random arguments fall in 0 to 3.
					carsCPU[idx] = TRN2Utils.CreateCar(scenarioType, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 4), 0);
				}
				else
				{
					carsCPU[idx] = TRN2Utils.CreateCar(scenarioType, Blackboard.Instance.raceConfig.CPUCars[idx].carConfig, true);
				}
				
				//Set name
				if(Blackboard.Instance.raceConfig.CPUCars[idx].name == null || Blackboard.Instance.raceConfig.CPUCars[idx].name == string.Empty)
				{
					carsCPU[idx].name = getCPUName();
				}
				else
				{
					carsCPU[idx].name = Blackboard.Instance.raceConfig.CPUCars[idx].name;
				}
				
				//Setup IA
				CarIA ia		= carsCPU[idx].AddComponent<CarIA>();
			
				//Set races
				SetIACircuit(ia);
				
				//Set Initial Transform
				SetTransformOnGoalPos(carsCPU[idx].transform, idx);
				
				lapCounter.AddTarget(carsCPU[idx].transform);
				
				//Setup Car
				IVehicle vehicle = carsCPU[idx].GetComponent<IVehicle>();
				// CPU stats come from cpuSettings. The debug menu or CreateDailyRacesCar may
				// replace them later.
				TRN2Utils.SetupCar(vehicle, scenarioType, Blackboard.Instance.raceConfig.cpuSettings.speed, Blackboard.Instance.raceConfig.cpuSettings.accel, Blackboard.Instance.raceConfig.cpuSettings.stiffness);
			}
		}
		else
		{
			carsCPU = new GameObject[0];
		}
		
		//Valor de carPos cuando solo queremos crear CPU cars
		if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.Standard)
		{
			// Standard and TimeTrial put the player behind all CPU cars; for example, with 5 CPU
			// cars the player takes slot 5, the sixth on the grid.
			carPos = carsCPU.Length;
		}
		
		//Create Ghost
		if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.TimeTrial)
		{
			carPos = carsCPU.Length;
			// A saved best ghost, if one exists, is loaded and its recorded time is put in the
			// rankings at once.
			if(GhostPlayer.Exists(TRN2Utils.GetGhostPath()))
			{
				GameObject ghostCar = CreateGhostPlayer(GhostData.Load(TRN2Utils.GetGhostPath()));
				
				display.rankings.raceResults.AddRank(ghostCar.name, ghostCar.GetComponent<GhostPlayer>().info.raceTime);
			}
		}
		
		if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.VsAsynch)
		{
			Match match = Blackboard.Instance.assynchMatchInfo.match;
			carPos = TRN2Utils.GetAssynchPlayerIdx();
			
			string message = string.Empty;
			statePause.pauseMenu.retryButton.gameObject.SetActive(false);
			switch(Blackboard.Instance.assynchMatchInfo.match.RaceState)
			{
				case Match.MatchState.WatchingResults:
				{
					// No player car in this case: both recorded ghosts race and the camera follows
					// the opponent's ghost.
					carPos = -1;
					GameObject[] ghosts = new GameObject[2];
					ghosts[0] = CreateGhostPlayer(GhostData.LoadFromBase64String(match.solvedRace.ghost0URL));
					ghosts[1] = CreateGhostPlayer(GhostData.LoadFromBase64String(match.solvedRace.ghost1URL));
					
					if(ghosts[0] != null && ghosts[1] != null)
					{
						for(int i = 0; i < 2; ++i)
						{
							// A per-iteration copy, because the callback may run later and a
							// lambda capturing the for-loop variable would see its final value.
							int memIdx = i;
							match.GetPlayer(memIdx).user.GetUserName(true, 
							    delegate(string userName)
								{
									ghosts[memIdx].name = userName;
									// Markers are white for the local player's ghost and gray for
									// the opponent's.
									display.ghostMarkers[memIdx] = display.CreateCarMarker(ghosts[memIdx].transform, userName, TRN2Utils.GetAssynchPlayerIdx() == memIdx ? Color.white : Color.gray);
									display.rankings.raceResults.AddRank(ghosts[memIdx].name, ghosts[memIdx].GetComponent<GhostPlayer>().info.raceTime);
								}
							);
						}
						
						// The camera target is set one frame later.
						TRN2Utils.DoOnNextFrame(this, delegate() 
						    {
								display.SetTarget(ghosts[TRN2Utils.GetAssynchOpponentIdx()].transform);
							}
						);
						
					}
					
					message = LocalizationManager.getInstance().GetText("ASSYNCH_WATCHING_RESULT");
					
					display.ShowAssynchMultiplayerMessage(message);
				}
				break;
				
				case Match.MatchState.RaceAgainstOpponent:
				{
					int opponentIdx = TRN2Utils.GetAssynchOpponentIdx();
					GameObject ghost = CreateGhostPlayer(GhostData.LoadFromBase64String(match.solvedRace.GetGhost(opponentIdx)));
					if(ghost != null)
					{
						match.GetPlayer(opponentIdx).user.GetUserName(
						    delegate(string userName)
							{
								ghost.name = userName;
								display.CreateCarMarker(ghost.transform, userName, Color.gray);
								display.rankings.raceResults.AddRank(ghost.name, ghost.GetComponent<GhostPlayer>().info.raceTime);
								
								message = LocalizationManager.getInstance().GetText("ASSYNCH_RACE_AGAINST");
								message = message.Replace("%", userName);
								display.ShowAssynchMultiplayerMessage(message);
							}
						);
							
						// An encoded and decoded copy with both race datas cleared and the
						// opponent's score incremented is uploaded before the race starts.
						// FinishAssynchMatch later uploads the original match object with the
						// score decided by the result.
						Match matchCopy = Match.Decode(match.Encode());
						matchCopy.solvedRace = new Match.RaceData(string.Empty, 0, null, null);
						matchCopy.onGoingRace = new Match.RaceData(string.Empty, 0, null, null);
						
						matchCopy.GetPlayer(TRN2Utils.GetAssynchOpponentIdx()).score++;
							
						LoadingPopUp miniLoadingPopUp = TRN2Utils.ShowMiniLoadingPopUp("SAVING");
						
						ParseCalls.UpdateMatch(matchCopy, 
						    delegate(Match _match)
							{
								miniLoadingPopUp.Dismiss(	
								    delegate()
									{
									}
								);
							},
							OnConnectionError
						);
					}
				}
				break;
				
				case Match.MatchState.RecordingRaceForOpponent:
				{
					//This will be loaded after being submitted
					User opponent = match.GetPlayer(TRN2Utils.GetAssynchOpponentIdx()).user;
					// An opponent with no objectId has no name to fetch, so no recording message
					// is shown.
					if(string.IsNullOrEmpty(opponent.objectId))
					{
						//The user will be loaded during OnRaceFinished
					}
					else
					{
						opponent.GetUserName(
						    delegate(string userName)
							{
								message = LocalizationManager.getInstance().GetText("ASSYNCH_RECORDING_RACE");
								message = message.Replace("%", userName);
								display.ShowAssynchMultiplayerMessage(message);
							}
						);
					}
				}
				break;
			}
		}
		
		// Makes CPU cars kinematic, resets their CarIA and zeroes the timer before the player car
		// is created.
		ResetRace();
		
		if(circuit != null)
		{
			if(carPos != -1)
			{
				//LocalCar
				if(Blackboard.Instance.raceConfig.careerSettings.tierItem == TierNode.ItemType.DailyRace)
				{
					// Daily races use a randomly specified car instead of the player's saved car.
					carUser = CreateDailyRacesCar();
				}
				else
				{
					carUser = TRN2Utils.CreateSavedCar(scenarioType);
					Blackboard.RaceConfig.CPUSettings userSettings = TRN2Utils.GetCarSpecs(scenarioType, Blackboard.Instance.saveGame.selectedPart.GetParts(scenarioType));
					TRN2Utils.SetupCar(carUser.GetComponent<IVehicle>(), scenarioType, userSettings.speed, userSettings.accel, userSettings.stiffness);
				}
				SetTransformOnGoalPos(carUser.transform, carPos);
				SetupUserCar(carUser);
				
				Blackboard.RaceConfig.CareerSettings careerSettings = Blackboard.Instance.raceConfig.careerSettings;
				// Ignored career settings lead to the debug menu. Otherwise, while the tutorial is
				// in InitialTutorial no state is entered here, and a boss race waits for its intro
				// popup to close before counting down.
				if(!careerSettings.ignoreCareerSettings)
				{
					if(Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState != SaveGame.TutorialInfo.MaintutorialState.InitialTutorial)
					{
						if(careerSettings.tierItem == TierNode.ItemType.Boss)
						{
							CharacterPopUp.ShowBossPopUp(scenarioType, careerSettings.tier, "BOSS_MSG_TIER_" + careerSettings.tier + "_CATEGORY_" + (int)scenarioType + "_RACE_" + careerSettings.raceIdx + "_START", 
									                         delegate()
									                         {
																fsm.ChangeState(stateCountdown);
															 }
							);
						}
						else
						{
							fsm.ChangeState(stateCountdown);
						}
					}
				}
				else
				{
					fsm.ChangeState(stateDebugMenu);
				}
			}
			else
			{
				fsm.ChangeState(stateCountdown);
			}
		}
		
		if(music != null)
		{
			MusicManager.Instance.Play(music);
		}
	}
	
	/// <summary>
	/// Returns null for null data. It builds a kinematic car on the "Ghost" layer with a trail, a
	/// paused GhostPlayer and a disabled CarIA, and registers it with the lap counter and
	/// carsGhost. When playback ends, CarIA takes over and physics resumes at the ghost's final
	/// speed; in async mode the match is ended.
	/// </summary>
	public GameObject CreateGhostPlayer(GhostData _info)
	{
		if(_info == null)
		{
			return null;
		}
		
		GameObject ghostCar = TRN2Utils.CreateCar(scenarioType, _info.carData, true);
		ghostCar.name = "Ghost";

		ghostCar.rigidbody.isKinematic = true;
		foreach(Collider colShape in ghostCar.GetComponentsInChildren<Collider>())
		{
			colShape.gameObject.layer = LayerMask.NameToLayer("Ghost");
		}
		SimpleCar car = ghostCar.GetComponent<SimpleCar>();
		if(car != null)
		{
			// Clears the car's squid sound.
			car.squidSound = null;
		}
		
		//Ghost trail
		GameObject ghostTrail = GameObject.Instantiate(Resources.Load("GhostTrail")) as GameObject;
		ghostTrail.transform.parent = ghostCar.transform;
		ghostTrail.transform.position = ghostCar.transform.position - ghostCar.transform.forward*0.3f;
		ghostTrail.transform.rotation = ghostCar.transform.rotation;
		
		GhostPlayer ghostPlayer 	= ghostCar.AddComponent<GhostPlayer>();
		ghostPlayer.target 			= ghostCar.transform;
		
		// Added before Set, so carsGhost order always matches creation order.
		carsGhost.Add(ghostPlayer);
		
		ghostPlayer.Set(_info);
		ghostPlayer.paused = true;
		
		CarIA ia					= ghostCar.AddComponent<CarIA>();		
		// Gives the ghost an AI path so it can keep driving once its recording runs out.
		SetIACircuit(ia);
		ia.controEnabled			= false;
		ghostPlayer.onGhostPlayDone	+= delegate()
							   		{
										ia.controEnabled				= true;
										ghostCar.rigidbody.isKinematic	= false;
										ghostCar.rigidbody.velocity		= ghostPlayer.GetFinalSpeed();
										
										foreach(Collider colShape in ghostCar.GetComponentsInChildren<Collider>())
										{
											colShape.enabled = true;
										}
				
										if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.VsAsynch)
										{
											FinishAssynchMatch(null, float.PositiveInfinity);
										}
								};

		lapCounter.AddTarget(ghostCar.transform);
		
		return ghostCar;
	}
	
	/// <summary>
	/// Gives the CarIA two paths. hardCircuit follows the first AI path and easyCircuit is that
	/// path projected onto the main circuit; with no AI paths, both use the main circuit.
	/// </summary>
	private void SetIACircuit(CarIA _ia)
	{
		int raceCircuitIdx	= Blackboard.Instance.raceConfig.circuitIdx;
		
		_ia.easyCircuit = new Circuit();
		_ia.hardCircuit = new Circuit();
		
		//Use IA paths for least path ia and projected circuit for easy path
		if(circuits[raceCircuitIdx].iaPaths.Length > 0)
		{
			_ia.hardCircuit.Set(circuits[raceCircuitIdx].iaPaths[0]);
			_ia.easyCircuit.SetFromProjection(circuits[raceCircuitIdx].iaPaths[0], circuits[raceCircuitIdx].circuit);
		}
		//Live with the circuit path
		else
		{
			_ia.hardCircuit.Set(circuits[raceCircuitIdx].circuit);
			_ia.easyCircuit.Set(circuits[raceCircuitIdx].circuit);
		}
		
		// Scenarios not listed keep CarIA's own nextPointDist and log a message.
		switch(scenarioType)
		{
			case Blackboard.ScenarioType.DIRT:
				_ia.nextPointDist = 0.45f;
				break;
			case Blackboard.ScenarioType.F1:
				_ia.nextPointDist = 0.45f;
				break;
			case Blackboard.ScenarioType.WATER:
				_ia.nextPointDist = 0.75f;
				break;
			default:
				Debug.Log ("Undefined nextPointDist for IA");
				break;
		}
	}
	
	/// <summary>
	/// Called by LapCounter for each car on each lap, but it acts only when the lap count equals
	/// nLaps. Ghosts are not ranked here because their times were added when they were created. A
	/// finished car loses player controls and feedback, is driven by its CarIA, and stops
	/// recording.
	/// </summary>
	public void OnLapCompleted(LapCounter.TargetData _data, int _nLaps)
	{
		if(_nLaps == Blackboard.Instance.raceConfig.nLaps)
		{
			GhostPlayer recordedGhost = _data.target.GetComponent<GhostPlayer>();
			//Is not a ghost
			if(recordedGhost == null)
			{
				display.rankings.raceResults.AddRank(_data.target.name, raceTime);
			}
			
			TRN2Utils.DisableComponent<WheelController>(_data.target.gameObject);
			TRN2Utils.DisableComponent<FingerFollow>(_data.target.gameObject);
			TRN2Utils.DisableComponent<KeyboardVehicleControl>(_data.target.gameObject);
			
			
			CarIA ia = _data.target.GetComponent<CarIA>();
			if(ia != null && !ia.controEnabled)
			{
				ia.controEnabled = true;
			}
			
			TRN2Utils.DisableComponent<VehicleFeedback>(_data.target.gameObject);
			
			GhostRecorder recorder = _data.target.GetComponent<GhostRecorder>();
			if(recorder != null)
			{
				recorder.paused = true;
			}
			
			//Race Mode
			if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.Standard)
			{
				// Only the car the display follows, the player, triggers rewards and the end
				// state; CPU finishes just add a rank line.
				if(_data.target == display.target)
				{
					int endRaceMoney = 0;
					int endRaceMoney2 = 0;
					if(!Blackboard.Instance.raceConfig.careerSettings.ignoreCareerSettings)
					{
						Blackboard.RaceConfig.CareerSettings	careerSettings				= Blackboard.Instance.raceConfig.careerSettings;
						CareerDef.Tier					curTier						= Blackboard.Instance.careerDef.tier[careerSettings.tier];
						
						//Update career progression 
						switch(Blackboard.Instance.raceConfig.careerSettings.tierItem)
						{
							case TierNode.ItemType.Race:
								// Positions are zero-based, so places 1 to 3 earn the ladder
								// reward.
								if(_data.position < 3)
								{
									endRaceMoney = curTier.tierRaces[(int)scenarioType].ladderRaces.races[careerSettings.raceIdx].reward;
									endRaceMoney2 = curTier.tierRaces[(int)scenarioType].ladderRaces.races[careerSettings.raceIdx].reward2;
								}
								SaveGame.CareerProgression.TierProgression.CategoryProgression cProgression = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(careerSettings.tier).Get(scenarioType);
				
								//Upgrade career if we won this race
								if(careerSettings.raceIdx == cProgression.raceSeriesStage)
								{
									if(_data.position == 0)
									{
										cProgression.raceSeriesStage++;
									}
									if(Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Done)
									{
										TRN2Analytics.LogRaceCompleteEvent(scenarioType, _data.position == 0);
									}
								}
								break;
							case TierNode.ItemType.Boss:
								if(_data.position == 0)
								{
									endRaceMoney = curTier.tierRaces[(int)scenarioType].bossRaces.races[careerSettings.raceIdx].reward;
									endRaceMoney2 = curTier.tierRaces[(int)scenarioType].bossRaces.races[careerSettings.raceIdx].reward2;
									
									cProgression = Blackboard.Instance.saveGame.careerProgression.GetTierProgression(careerSettings.tier).Get(scenarioType);
									cProgression.bossStage++;
								}
								
								// Finishing a boss race during the Shop tutorial step moves the
								// tutorial on by one step.
								if(Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Shop)
					           	{
									Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState++;
					           	}
								
								if(Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState == SaveGame.TutorialInfo.MaintutorialState.Done)
								{
									TRN2Analytics.LogBossRaceCompleteEvent(scenarioType, _data.position == 0, (int)Blackboard.Instance.saveGame.gameConfig.controlType);
								}
								break;
							case TierNode.ItemType.DailyRace:
								if(_data.position < 3)
								{
									//Arrancamos tierra trago, solo podemos ascender hasta el tier que estamos accesible, para los daily no vamos a tirar del tierRaces
									endRaceMoney = Blackboard.Instance.careerDef.tier[Blackboard.Instance.saveGame.careerProgression.GetHighestTier()].dailyRacesReward;
								}
								
								if(Blackboard.Instance.saveGame.careerProgression.dailyRacesInfo.dailyRaceIndex >= 3)
								{
									Blackboard.Instance.saveGame.gachaFreeRounds++;
								}
								TRN2Analytics.LogDailyRaceCompleteEvent(scenarioType, _data.position == 0, (int)Blackboard.Instance.saveGame.gameConfig.controlType);
								break;
						}
						
						// The first reward is divided by the finishing place. With a reward of
						// 300, first gets 300, second 150 and third 100; integer division turns
						// 100 at third into 33. endRaceMoney2 is not divided.
						endRaceMoney /= _data.position + 1;
					}
					
					switch(Blackboard.Instance.raceConfig.careerSettings.tierItem)
					{
						case TierNode.ItemType.Race:
							display.rankings.SetButtons(false, true, true);
							break;
						case TierNode.ItemType.Boss:
							display.rankings.SetButtons(false, _data.position != 0, true);
							break;
						case TierNode.ItemType.DailyRace:
							display.rankings.SetButtons(false, false, true);
							break;
						default:
							display.rankings.SetButtons(true, true, true);
							break;
					}
					// The animation shows the base amount; the coin bonuses are added after it.
					display.rankings.StartMessageEndAnimation(_data.position + 1, _data.target, endRaceMoney, endRaceMoney2, true, true);
					
					VehicleFeedback vf = _data.target.GetComponent<VehicleFeedback>();
					if(vf != null)
					{
						// Nitro, drift and overtake coins go only into the saved money total.
						endRaceMoney += vf.nitroCoins + vf.driftCoins + vf.overtakeCoins;
					}
					Blackboard.Instance.saveGame.money += endRaceMoney;
					Blackboard.Instance.saveGame.money2 += endRaceMoney2;
					Blackboard.Instance.Save();
					
					fsm.ChangeState(stateRaceEnd);
				}
			}
			//TimeTrial
			else if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.TimeTrial)
			{
				// Whoever finishes first in TimeTrial, the player or the ghost, ends the race; a
				// ghost finishing first gives "You Lose".
				if(fsm.GetCurrentState() != stateRaceEnd)
				{
					if(_data.target == display.target)
					{
						if(recorder != null)
						{
							// The recording replaces the saved ghost only when there is none or
							// the new time is lower; for example, 60.1 beats a stored 62.4.
							if(carsGhost.Count == 0 || carsGhost[0].info.raceTime > raceTime)
							{
								recorder.Save(TRN2Utils.GetGhostPath(), raceTime);
							}
							Destroy(recorder);
						}
						
						display.rankings.StartMessageEndAnimation(carsGhost.Count == 0 || raceTime < carsGhost[0].info.raceTime ? "You win" : "You Lose", _data.target, 0, 0, true, true);
					}
					else
					{
						display.rankings.StartMessageEndAnimation("You Lose", _data.target, 0, 0, true, true);
					}
					
					display.rankings.SetButtons(true, true, false);
					
					fsm.ChangeState(stateRaceEnd);
				}
			}
			//Versus Asynch
			else if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.VsAsynch)
			{
				FinishAssynchMatch(_data.target, raceTime);
			}
		}
	}
	
	/// <summary>
	/// Can be reached from the finish line, the end of ghost playback, a full recorder or the skip
	/// button, but the stateRaceEnd check makes it act once. Each match state has its own branch:
	/// finishing a result viewing, scoring a race against a recorded ghost, or submitting a new
	/// recording.
	/// </summary>
	public void FinishAssynchMatch(Transform _winner, float _raceTime)
	{
		if(fsm.GetCurrentState() != stateRaceEnd)
		{
			if(carUser != null)
			{
				TRN2Utils.DisableComponent<WheelController>(carUser);
				TRN2Utils.DisableComponent<FingerFollow>(carUser);
				TRN2Utils.DisableComponent<KeyboardVehicleControl>(carUser);
				
				CarIA ia = carUser.GetComponent<CarIA>();
				if(ia != null && !ia.controEnabled)
				{
					ia.controEnabled = true;
				}
				
				TRN2Utils.DisableComponent<VehicleFeedback>(carUser);
			}	
		
			LoadingPopUp miniLoadingPopUp = TRN2Utils.ShowMiniLoadingPopUp("SAVING");
			
			//EndRaceMoney
			int endRaceMoney		= Blackboard.Instance.careerDef.tier[Blackboard.Instance.saveGame.careerProgression.GetHighestTier()].multiplayerReward;
			
			Match match = Blackboard.Instance.assynchMatchInfo.match;
			switch(match.RaceState)
			{
				case Match.MatchState.WatchingResults:
				{
					//ClearGhosts
					match.solvedRace.ghost0URL = null;
					match.solvedRace.ghost1URL = null;
					
					//Destroy ongoing race
					match.solvedRace = match.onGoingRace;
					match.onGoingRace = new Match.RaceData(string.Empty, 0, null, null);
					ParseCalls.UpdateMatch(match, 
						    delegate(Match _match)
							{
								miniLoadingPopUp.Dismiss(	
									    delegate()
										{
										}
									);
								
								display.rankings.SetButtons(true, false, true);
						   	},
							OnConnectionError
					);
		
					
					// Compares the two ghosts' recorded times by player and opponent index; equal
					// times give a draw with the full reward.
					if(carsGhost[TRN2Utils.GetAssynchPlayerIdx()].info.raceTime < carsGhost[TRN2Utils.GetAssynchOpponentIdx()].info.raceTime)
					{
						display.rankings.StartMessageEndAnimation("YOU_WIN", null, endRaceMoney, 0, true, true);
					}
					else if(carsGhost[TRN2Utils.GetAssynchPlayerIdx()].info.raceTime > carsGhost[TRN2Utils.GetAssynchOpponentIdx()].info.raceTime)
					{
						endRaceMoney = 0;
						display.rankings.StartMessageEndAnimation("YOU_LOSE", null, 0, 0, true, true);
					}
					else
					{
						display.rankings.StartMessageEndAnimation("DRAW", null, endRaceMoney, 0, true, true);
					}
					
					display.rankings.rankingsMultiplayer.Set(Blackboard.Instance.assynchMatchInfo.match);
					
					Blackboard.Instance.saveGame.money += endRaceMoney;
					Blackboard.Instance.Save();
					
					fsm.ChangeState(stateRaceEnd);
				}
				break;
				
				case Match.MatchState.RaceAgainstOpponent:
				{
					// Only the player's own finish counts. Any other winner, or null, gives
					// infinity: a finite ghost time then beats it, and an infinite ghost time
					// gives a draw.
					float curPlayerRaceTime = carUser.transform == _winner ? _raceTime : float.PositiveInfinity;
					
					if(curPlayerRaceTime < carsGhost[0].GetComponent<GhostPlayer>().info.raceTime)
					{
						match.GetPlayer(TRN2Utils.GetAssynchPlayerIdx()).score++;
						display.rankings.StartMessageEndAnimation("YOU_WIN", carUser.transform, endRaceMoney, 0, true, true);
					}
					else if(curPlayerRaceTime > carsGhost[0].GetComponent<GhostPlayer>().info.raceTime)
					{
						match.GetPlayer(TRN2Utils.GetAssynchOpponentIdx()).score++;
						endRaceMoney = 0;
						display.rankings.StartMessageEndAnimation("YOU_LOSE", carUser.transform, 0, 0, true, true);
					}
					else
					{
						display.rankings.StartMessageEndAnimation("DRAW", carUser.transform, endRaceMoney, 0, true, true);
					}
					
					GhostRecorder recorder = carUser.GetComponent<GhostRecorder>();
					// The recorder's saved bytes are stored in the match as a base64 string.
					string ghost = Convert.ToBase64String(recorder.Save(curPlayerRaceTime));
					Blackboard.Instance.assynchMatchInfo.user.GetUserName(
					    delegate(string userName)
						{
							match.solvedRace.SetGhost(TRN2Utils.GetAssynchPlayerIdx(), ghost);
							
							ParseCalls.UpdateMatch(match, 
						    	delegate(Match _match)
								{
									miniLoadingPopUp.Dismiss(	
								    	delegate()
										{
										}
									);
									
									display.rankings.SetButtons(true, false, true);
								},
								OnConnectionError
							);
						}
					);
					
					display.rankings.rankingsMultiplayer.Set(Blackboard.Instance.assynchMatchInfo.match);
					Blackboard.Instance.saveGame.money += endRaceMoney;
					Blackboard.Instance.Save();
					fsm.ChangeState(stateRaceEnd);
				}
				break;
				
				case Match.MatchState.RecordingRaceForOpponent:
				{
					GhostRecorder recorder = carUser.GetComponent<GhostRecorder>();
					string ghost = Convert.ToBase64String(recorder.Save(_raceTime));
					// If the player's ghost slot in solvedRace is empty, the recording goes there;
					// otherwise it goes into onGoingRace.
					Match.RaceData onGoingRace = string.IsNullOrEmpty(match.solvedRace.GetGhost(TRN2Utils.GetAssynchPlayerIdx())) ? match.solvedRace : match.onGoingRace;
					onGoingRace.scenario = Application.loadedLevelName;
					onGoingRace.circuitIdx = Blackboard.Instance.raceConfig.circuitIdx;
					onGoingRace.SetGhost(TRN2Utils.GetAssynchPlayerIdx(), ghost);
					onGoingRace.SetGhost(TRN2Utils.GetAssynchOpponentIdx(), null);
					
					// The turn passes to the opponent.
					match.turn = TRN2Utils.GetAssynchOpponentIdx();
					//We are uploading a new match
					if(string.IsNullOrEmpty(match.GetPlayer(TRN2Utils.GetAssynchOpponentIdx()).user.objectId))
					{			
						ParseCalls.UploadPendingMatch(match, 
					    	delegate(Match _match)
							{
								TRN2Analytics.LogMultiplayerRaceCompleteEvent();
								
								miniLoadingPopUp.Dismiss(
						    		delegate()
									{
									}
								);
								TRN2Utils.LoadNextAssynchMultiplayerScene();
							},
							OnConnectionError
						);
					}
					//We are updating an existing pendingMatch
					else
					{
						ParseCalls.UpdateMatch(match, 
						    	delegate(Match _match)
								{
									Blackboard.Instance.assynchMatchInfo.user.GetUserName(
								    	delegate(string userName)
										{
											ParseCalls.SendPushToChannel("User_" + match.GetPlayer(TRN2Utils.GetAssynchOpponentIdx()).user.objectId, userName + " has challenged you", 
												delegate() 
												{
													TRN2Analytics.LogMultiplayerRaceCompleteEvent();
													
													Action done = delegate() {
														miniLoadingPopUp.Dismiss(
															delegate ()
															{
															}
														);
														TRN2Utils.LoadNextAssynchMultiplayerScene();
													};
													
													// When the scores sum to 1 and a pendingId exists,
													// the pending record is deleted; success and failure
													// both go on to the next scene.
													if(match.player0.score+match.player1.score == 1 && !string.IsNullOrEmpty(match.pendingId))
													{
														ParseCalls.DeletePendingMatch(match.pendingId, 
														    delegate()
															{
																done();
															},
															delegate(int _status, int _code, string _msg)
															{
																done();
															}
														);
													}
													else
													{
														done();
													}
												}, 
												OnConnectionError
											);
										}
									);
								},
								OnConnectionError
						);
					}
					
					// Shown at once while the uploads continue in the background.
					display.rankings.StartMessageEndAnimation("FINISHED", null, 0, 0, false, true);
					fsm.ChangeState(stateRaceEnd);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// The first call picks a random start in [0, Count-2], since integer Random.Range excludes its
	/// upper bound; later calls step through the list and wrap around. For example, with 5 names
	/// and start 3 it returns names 3, 4, 0, 1 and so on.
	/// </summary>
	string getCPUName()
	{
		if(currentName == -1)
		currentName = UnityEngine.Random.Range(0,(cpuNames.Count -1));
		
		if(currentName >= cpuNames.Count)
		{
			currentName = 0;
		}
		currentName++;
		return cpuNames[currentName-1];
	}
	
	/// <summary>
	/// Ignored in the WATER scenario. The player goes through the fading reset state, which is not
	/// re-entered if already active; other cars are reset immediately with no fade.
	/// </summary>
	public void OnTargetOutOfCircuit(LapCounter.TargetData _target, float _offset)
	{
		if(scenarioType != Blackboard.ScenarioType.WATER)
		{
			if(_target.target.gameObject == carUser)
			{
				if(fsm.GetCurrentState() != stateResetCar)
				fsm.ChangeState(stateResetCar);
			}
			else
			{
				ResetCar(_target.target.gameObject);
			}
		}
	}
	
	public void ResetRace()
	{	
		for(int i = 0; i < carsCPU.Length; i++)
		{
			GameObject go 	= carsCPU[i];
			go.rigidbody.isKinematic = true;
			go.GetComponent<CarIA>().Reset();
		}
		this.raceTime 		= 0;
	}
	
	public void ResetCar(GameObject car)
	{
		// LapCounter.ResetTarget handles the repositioning; both velocities are then zeroed so the
		// car does not keep its old motion.
		lapCounter.ResetTarget(car.transform);
		car.rigidbody.velocity = Vector3.zero;
		car.rigidbody.angularVelocity = Vector3.zero;
	}
	
	void SetTransformOnGoalPos(Transform _t, int _pos)
	{
		if(circuit != null)
		{
			circuit.SetTransformOnGoalPos(_t, _pos);
		}
	}
	
	/// <summary>
	/// Names the car "You" and keeps it kinematic until the countdown ends. Its CarIA stays
	/// disabled until the finish line, and it is registered with the lap counter before
	/// SetRaceHandicap, because the target CPU chases the player's lap data. A GhostRecorder is
	/// added only for TimeTrial and the two recording async states.
	/// </summary>
	public void SetupUserCar(GameObject _car)
	{
		carUser 						= _car;
		carUser.name = "You";

		carUser.rigidbody.isKinematic 	= true;
		CarIA ia						= carUser.AddComponent<CarIA>();
		SetIACircuit(ia);
		ia.controEnabled				= false;
		
		lapCounter.AddTarget(carUser.transform);
		carUser.GetComponent<IVehicle>().drivingHelp = true;
		
		SetRaceHandicap();
		
		VehicleFeedback vehicleFeedback	= carUser.AddComponent<VehicleFeedback>();
		vehicleFeedback.Set(lapCounter);
		
		// Camera target, control type and wheel layout are applied on the next frame.
		TRN2Utils.DoOnNextFrame(this, delegate() 
								{
									display.SetTarget(carUser.transform);
									
									display.raceCamera.Step(1.0f, 1.0f, 1.0f);
									
									display.SetControl(Blackboard.Instance.saveGame.gameConfig.controlType);
									display.SetWheel(Blackboard.Instance.saveGame.gameConfig.wheelPosition, Blackboard.Instance.saveGame.gameConfig.wheelSize);
								}
		);

		if(Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.TimeTrial || (Blackboard.Instance.raceConfig.gameMode == Blackboard.GameMode.VsAsynch && (Blackboard.Instance.assynchMatchInfo.match.RaceState == Match.MatchState.RecordingRaceForOpponent || Blackboard.Instance.assynchMatchInfo.match.RaceState == Match.MatchState.RaceAgainstOpponent)))
		{
			GhostRecorder ghostRecorder = carUser.AddComponent<GhostRecorder>();
			ghostRecorder.transform.parent						= carUser.transform;
			ghostRecorder.SetTarget(carUser.transform,
									TRN2Utils.GetCarSpecs(scenarioType),
									Blackboard.Instance.saveGame.selectedPart.GetParts(scenarioType));
			ghostRecorder.SetFrameSkip(14, 600);
			// Starts paused; StateCountdown.Exit unpauses it.
			ghostRecorder.paused												= true;
			// When the recorder is full, TimeTrial drops it so no ghost is saved, and async modes
			// end the match as a non-finish.
			ghostRecorder.onGhostRecordFull										+= delegate()
			{
				switch(Blackboard.Instance.raceConfig.gameMode)
				{
					case Blackboard.GameMode.TimeTrial:
						Destroy(ghostRecorder);
						break;
					case Blackboard.GameMode.VsAsynch:
					switch(Blackboard.Instance.assynchMatchInfo.match.RaceState)
					{
						case Match.MatchState.RaceAgainstOpponent:
							FinishAssynchMatch(null, float.PositiveInfinity);
							break;
						case Match.MatchState.RecordingRaceForOpponent:
							FinishAssynchMatch(null,float.PositiveInfinity);
							break;
					}
					break;
				}
			};
		}
	}
	
	public IEnumerator SetCarUserOnCamera()
	{
		yield return new WaitForEndOfFrame();
		display.SetTarget(carUser.transform);
	}
	
	/// <summary>
	/// Links the CPU cars through CarHandicap. Cars before targetCPU each chase the next car with
	/// offset 5, the target car chases the player with the configured values, and later cars chase
	/// the previous car with offset -5. The range widens by 0.05 per step from the target; for
	/// example, with target 2 and range -0.2..0.2, cars 0 and 4 get -0.3..0.3.
	/// </summary>
	public void SetRaceHandicap()
	{
		if(carUser == null)
		{
			return;
		}
		//set cpu handicap
		
		int targetCPU = Blackboard.Instance.raceConfig.handicapSettings.targetCPU;
		
		// A targetCPU past the last car is clamped to the last car, and handicapOffset in the
		// config is set to -10.
		if(targetCPU > (carsCPU.Length-1))
		{
			targetCPU = carsCPU.Length-1;
			Blackboard.Instance.raceConfig.handicapSettings.handicapOffset = -10f;
		}
		
		//create car handicap components
		for(int i =0;i<carsCPU.Length;i++)
		{
			CarHandicap ch = carsCPU[i].GetComponent<CarHandicap>();

			if(ch == null)
			{
				ch = carsCPU[i].AddComponent<CarHandicap>();
			}
		
			//part of the starting grid
			if(i < targetCPU)
			{
				//set target = targetcpu+1 --> faster out esta 5m delante
				if(i+1 < carsCPU.Length)
				{
					ch.Set(scenarioType, lapCounter.GetTargetData(carsCPU[i].transform), lapCounter.GetTargetData(carsCPU[i+1].transform),
							 Blackboard.Instance.raceConfig.handicapSettings.minHandicap - (targetCPU - i)*0.05f,
							 Blackboard.Instance.raceConfig.handicapSettings.maxHandicap + (targetCPU - i)*0.05f,
							 5.0f, 5.0f,
							 true);
				}
			}
			//target cpu
			else if(i == targetCPU)
			{
				//set target = player
				ch.Set(scenarioType, lapCounter.GetTargetData(carsCPU[i].transform), lapCounter.GetTargetData(carUser.transform),
						 Blackboard.Instance.raceConfig.handicapSettings.minHandicap,
						 Blackboard.Instance.raceConfig.handicapSettings.maxHandicap, 
						 Blackboard.Instance.raceConfig.handicapSettings.handicapOffset, 
						 Blackboard.Instance.raceConfig.handicapSettings.hardPathOffset,
						 true);
			}
			//the rest
			else
			{
				//set target = i-1 --> is slower out esta 5m detrás
				ch.Set(scenarioType, lapCounter.GetTargetData(carsCPU[i].transform), lapCounter.GetTargetData(carsCPU[i-1].transform),
						  Blackboard.Instance.raceConfig.handicapSettings.minHandicap - (i-targetCPU)*0.05f,
						 Blackboard.Instance.raceConfig.handicapSettings.maxHandicap + (i-targetCPU)*0.05f,
						 -5.0f, -5.0f,
						 true);
			}
		}
	}
	
	/// <summary>
	/// Same chain as the other overload, but the target CPU comes from rounding _posPercent and
	/// clamping it to a valid car index, _carDistance replaces the fixed 5, and the last argument
	/// is false. For example, 2.6 rounds to 3 and is clamped to 2 when there are three CPU cars.
	/// </summary>
	public void SetRaceHandicap(float _posPercent, float _carDistance)
	{
		int targetCPU = Mathf.RoundToInt(_posPercent);
		targetCPU = Mathf.Clamp(targetCPU, 0, carsCPU.Length-1);
		
		Debug.Log(_posPercent + "," + targetCPU);
		
		//create car handicap components
		for(int i =0;i<carsCPU.Length;i++)
		{
			CarHandicap ch = carsCPU[i].GetComponent<CarHandicap>();

			if(ch == null)
			{
				ch = carsCPU[i].AddComponent<CarHandicap>();
			}
		
			//part of the starting grid
			if(i < targetCPU)
			{
				//set target = targetcpu+1 --> faster out esta 5m delante
				ch.Set(scenarioType, lapCounter.GetTargetData(carsCPU[i].transform), lapCounter.GetTargetData(carsCPU[i+1].transform),
						 Blackboard.Instance.raceConfig.handicapSettings.minHandicap - (targetCPU - i)*0.05f,
						 Blackboard.Instance.raceConfig.handicapSettings.maxHandicap + (targetCPU - i)*0.05f,
						 _carDistance, _carDistance,
						 false);
			}
			//target cpu
			else if(i == targetCPU)
			{
				//set target = player
				ch.Set(scenarioType, lapCounter.GetTargetData(carsCPU[i].transform), lapCounter.GetTargetData(carUser.transform),
						 Blackboard.Instance.raceConfig.handicapSettings.minHandicap,
						 Blackboard.Instance.raceConfig.handicapSettings.maxHandicap, 
						 Blackboard.Instance.raceConfig.handicapSettings.handicapOffset, 
						 Blackboard.Instance.raceConfig.handicapSettings.hardPathOffset,
						 false);
			}
			//the rest
			else
			{
				//set target = i-1 --> is slower out esta 5m detrás
				ch.Set(scenarioType, lapCounter.GetTargetData(carsCPU[i].transform), lapCounter.GetTargetData(carsCPU[i-1].transform),
						 Blackboard.Instance.raceConfig.handicapSettings.minHandicap - (i-targetCPU)*0.05f,
						 Blackboard.Instance.raceConfig.handicapSettings.maxHandicap + (i-targetCPU)*0.05f,
						 -_carDistance, -_carDistance,
						 false);
			}
		}
	}

	/// <summary>
	/// Every ParseCalls failure ends in an info popup and then a return to the main menu.
	/// </summary>
	public void OnConnectionError(int _status, int _code, string _message)
	{
		OnError(_message);
	}
	
	public void OnError(string _msg)
	{
		TRN2Utils.ShowInfoPopUp(_msg, delegate() {
							SceneLoader.LoadScene("main_menu", false);
						});
	}
	
	/// <summary>
	/// Unity calls this both when the app is paused and when it resumes; either one moves a running
	/// race into the pause state, and other states are left alone.
	/// </summary>
	public void OnApplicationPause(bool _pauseStatus)
	{
		if(fsm != null && fsm.GetCurrentState() == stateRace)
		{
			fsm.ChangeState(statePause);
		}
	}
	
	/// <summary>
	/// A retry uses one gas unit and reloads the current scene; with none left, a fuel popup is
	/// shown and the scene stays.
	/// </summary>
	public void OnRetryClicked()
	{
		if(Blackboard.Instance.gasMeter.GetNumUnits() > 0)
		{
			Blackboard.Instance.gasMeter.Consume();
			SceneLoader.LoadScene(Application.loadedLevelName, false);
		}
		else
		{
			CharacterPopUp.ShowFuelPopUp(Blackboard.Instance.gasMeter, delegate() 
										 {
										 }
			);
		}
	}
	
	/// <summary>
	/// Builds a random car for daily races. Each field of the scenario's specs type gets a value
	/// from 7 to 9, and each CommonSpecs field gets a value from 0 to its size minus one. The CPU
	/// cars get the same derived stats, so everyone is equal. The fixed handicap values written to
	/// the config take effect through the SetRaceHandicap call in SetupUserCar.
	/// </summary>
	public GameObject CreateDailyRacesCar()
	{
		Dictionary<string, int> dic = new Dictionary<string, int>();
		
		Type specsType 		= null;
	    switch(scenarioType)
	    {
	        case Blackboard.ScenarioType.F1:
	            specsType = typeof(VehicleSpecs.CarSpecs);
	        break;
	        case Blackboard.ScenarioType.DIRT:
	            specsType = typeof(VehicleSpecs.CarSpecs);
	        break;
	        case Blackboard.ScenarioType.WATER:
	            specsType = typeof(VehicleSpecs.BoatSpecs);
	        break;
	        default:
	            // Unknown scenarios log an error and return null instead of a car.
	            Debug.LogError("Unknown category");
	            return null;
	    }
		
		FieldInfo[] fis = specsType.GetFields();
        foreach(FieldInfo fi in fis)
        {
            dic[fi.Name] = UnityEngine.Random.Range(7, 10);
        }
		
		fis = typeof(VehicleSpecs.CommonSpecs).GetFields();
        foreach(FieldInfo fi in fis)
        {
            dic[fi.Name] = UnityEngine.Random.Range(0, Blackboard.Instance.vehicleSpecs.GetSize(scenarioType, fi.Name));
        }
		
		GameObject car 				= TRN2Utils.CreateCar(scenarioType, dic, true);
		Blackboard.RaceConfig.CPUSettings cs = TRN2Utils.GetCarSpecs(scenarioType, dic);
		
		TRN2Utils.SetupCar(car.GetComponent<IVehicle>(), scenarioType, cs.speed, cs.accel, cs.stiffness);
		foreach(GameObject cpuCar in carsCPU)
		{
			TRN2Utils.SetupCar(cpuCar.GetComponent<IVehicle>(), scenarioType, cs.speed, cs.accel, cs.stiffness);
		}
		
		Blackboard.Instance.raceConfig.handicapSettings.targetCPU = 0;
		Blackboard.Instance.raceConfig.handicapSettings.handicapOffset = -20f;
		Blackboard.Instance.raceConfig.handicapSettings.hardPathOffset = -20f;
		Blackboard.Instance.raceConfig.handicapSettings.minHandicap = -0.4f;
		Blackboard.Instance.raceConfig.handicapSettings.maxHandicap = 0.4f;
		
		SetRaceHandicap();
		
		return car;
	}
}
