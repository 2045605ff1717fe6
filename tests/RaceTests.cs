using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The host's part of a race scene, shared with GhostTests.</summary>
static class RaceScene
{
	public static Circuit NewCircuit()
	{
		Circuit circuit = new GameObject("Circuit").AddComponent<Circuit>();
		for(int i = 0; i < 8; i++)
		{
			// Negative angles: P1 lies toward -z from P0 at (50, 0, 0). Each side is about 38.27
			// and a lap about 306.2.
			float a = -i * Mathf.PI / 4;
			new GameObject("P" + i).transform.parent = circuit.transform;
			circuit.transform.GetChild(i).position = new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)) * 50;
		}
		return circuit;
	}

	/// <summary>Blackboard, a round circuit of 8 control points and RaceState with its prefabs.</summary>
	public static RaceState NewRace(int _cpuCars, int _laps, Action<Blackboard> _setup = null)
	{
		Blackboard board = TestHost.NewBlackboard();
		board.raceConfig.CPUCars = Blackboard.RaceConfig.CreateCPUCars(_cpuCars);
		board.raceConfig.nLaps = _laps;
		// Runs before the scene objects exist, so config and files it writes are seen by
		// RaceState.
		if(_setup != null) _setup(board);
		CircuitConf conf = new GameObject("CircuitConf").AddComponent<CircuitConf>();
		conf.circuit = NewCircuit();
		RaceState race = new GameObject("RaceState").AddComponent<RaceState>();
		race.circuits = new CircuitConf[] { conf };
		race.cpuNames = new List<string> { "Ann", "Bob", "Cid" };
		race.DisplayPrefab = RaceViews.BuildDisplay();
		race.pauseMenuPrefab = UIViews.BuildPauseMenu();
		race.goalPrefab = RaceViews.BuildGoal();
		race.stateCountdown = new RaceState.StateCountdown();
		race.stateRace = new RaceState.StateRace();
		race.statePause = new RaceState.StatePause();
		race.stateRaceEnd = new RaceState.StateRaceEnd();
		race.stateResetCar = new RaceState.StateResetCar();
		race.stateDebugMenu = new RaceState.StateDebugMenu();
		race.stateDebugMenu.debugMenuPrefab = RaceViews.BuildDebugMenu();
		// One frame lets RaceState start and spawn the cars.
		Engine.Frame();
		return race;
	}

	/// <summary>Physics' part: each released car goes along the circuit at its speed, keeping its lane.</summary>
	public static void Drive(RaceState _race, Func<Transform, float> _speed, Func<bool> _until, float _dt = 0.05f)
	{
		Circuit c = _race.lapCounter.circuit;
		Dictionary<Transform, Vector2> along = new Dictionary<Transform, Vector2>();
		// Capped at 5000 frames, 250 s at the default step, so a race that never ends stops.
		for(int f = 0; f < 5000 && !_until(); f++)
		{
			foreach(LapCounter.TargetData d in _race.lapCounter.data.ToArray())
			{
				Transform t = d.target;
				GhostPlayer ghost = t.GetComponent<GhostPlayer>();
				// Cars not yet released stay kinematic. A ghost is left to its own replay until
				// done.
				if(t.rigidbody.isKinematic || ghost != null && !ghost.done) continue;
				Vector2 s;
				// First sight of a car: x is its distance along the line from P0, and y is its
				// side offset, kept as its lane.
				if(!along.TryGetValue(t, out s))
				{
					Vector3 n = c.GetNormal(0);
					s = new Vector2(Vector3.Dot(t.position - c.GetPoint(0), n), Vector3.Dot(t.position - c.GetPoint(0), TRN2Utils.Perp(n)));
				}
				s.x += _speed(t) * _dt;
				along[t] = s;
				// With sides of 38.27, x = 100 wraps to segment 2 with 23.46 left.
				float rest = Mathf.Repeat(s.x, c.GetTotalLength());
				int i = 0;
				for(; rest > c.GetLength(i); i++) rest -= c.GetLength(i);
				// A car behind P0 goes back along P0's normal instead of wrapping to the last
				// segment.
				Vector3 dir = s.x < 0 ? c.GetNormal(0) : c.GetDir(i);
				t.position = (s.x < 0 ? c.GetPoint(0) + dir * s.x : c.GetPoint(i) + dir * rest) + TRN2Utils.Perp(dir) * s.y;
				t.rotation = Quaternion.LookRotation(dir);
				// The velocity is set too, for code that reads the car's speed.
				t.rigidbody.velocity = dir * _speed(t);
			}
			Engine.Frame(_dt);
		}
	}

	public static FSM.State State(RaceState _race)
	{
		return _race.GetComponent<FSM>().GetCurrentState();
	}
}

public class RaceTests
{
	static FSM.State State(RaceState _race) { return RaceScene.State(_race); }

	[Fact]
	public void CareerRaceWonPaysTheRewardAndAdvancesTheSeries()
	{
		TestHost.Reset();
		RaceState race = RaceScene.NewRace(3, 1);
		Assert.Same(race.stateCountdown, State(race));
		// The user plus three CPU cars.
		Assert.Equal(4, race.lapCounter.data.Count);

		RaceScene.Drive(race, t => t == race.carUser.transform ? 14f : 12f, () => State(race) == race.stateRaceEnd);

		SaveGame save = Blackboard.Instance.saveGame;
		VehicleFeedback coins = race.carUser.GetComponent<VehicleFeedback>();
		Assert.Same(race.stateRaceEnd, State(race));
		Assert.Equal("1st", race.display.rankings.message);
		Assert.Equal(300, race.display.rankings.money);
		Assert.Equal(30, coins.overtakeCoins);
		// The 300 reward plus 30 overtake coins.
		Assert.Equal(330, save.money);
		Assert.Equal(1, save.careerProgression.GetTierProgression(0).Get(Blackboard.ScenarioType.F1).raceSeriesStage);
		Blackboard.Instance.Load();
		Assert.Equal(330, Blackboard.Instance.saveGame.money);
		Assert.Equal("You", race.display.rankings.raceResults.ranks[0].name);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void LapCounterCountsLapsRanksAndRaisesWrongWayAndBack()
	{
		TestHost.Reset();
		Circuit c = RaceScene.NewCircuit();
		LapCounter counter = new GameObject("LapCounter").AddComponent<LapCounter>();
		counter.circuit = c;
		Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
		// Both start one unit behind P0, against its normal.
		a.position = b.position = c.GetPoint(0) - c.GetNormal(0);
		counter.AddTarget(a);
		counter.AddTarget(b);
		List<int> laps = new List<int>();
		List<bool> wrongWay = new List<bool>();
		counter.onLapCompleted += (d, n) => { if(d.target == a) laps.Add(n); };
		counter.onWrongWayChanged += (d, w) => wrongWay.Add(w);
		int n = c.GetNPoints();
		Func<int, Vector3> mid = i => (c.GetPoint(i) + c.GetPoint(i + 1)) * 0.5f;

		// Each frame a moves to the next segment midpoint, two laps in all. b moves at half that
		// rate.
		for(int i = 0; i <= 2 * n; i++)
		{
			a.position = mid(i);
			b.position = mid(i / 2);
			Engine.Frame();
		}
		Assert.Equal(new List<int> { 0, 1, 2 }, laps);
		Assert.Same(a, counter.GetTargetData(0).target);
		Assert.Equal(1, counter.GetTargetData(b).GetPosition());

		// Stepping a back two midpoints raises wrong way. Moving it ahead again clears it.
		a.position = mid(2 * n - 3);
		Engine.Frame();
		Assert.Equal(new List<bool> { true }, wrongWay);
		a.position = mid(2 * n - 1);
		Engine.Frame();
		Assert.Equal(new List<bool> { true, false }, wrongWay);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void CarsFarOffTheCentreLineAreResetTheUsersThroughAFade()
	{
		TestHost.Reset();
		RaceState race = RaceScene.NewRace(1, 1);
		// 200 frames take the race past the countdown.
		Engine.Frames(200);
		Assert.Same(race.stateRace, State(race));
		Transform cpu = race.lapCounter.data.Find(d => d.target != race.carUser.transform).target;
		Transform user = race.carUser.transform;
		Circuit c = race.lapCounter.circuit;

		cpu.position += Vector3.right * 20;
		cpu.rigidbody.velocity = Vector3.one;
		Engine.Frame();
		// A CPU car 20 off the line is put back on P0 at once, at rest.
		Assert.True(cpu.position == c.GetPoint(0));
		Assert.True(cpu.rigidbody.velocity == Vector3.zero);

		Vector3 off = user.position + Vector3.right * 20;
		user.position = off;
		Engine.Frames(10);
		Assert.Same(race.stateResetCar, State(race));
		// The user's car is reset through a fade, staying put for the first 10 frames.
		Assert.True(user.position == off);
		Engine.Frames(25);
		Assert.Same(race.stateRace, State(race));
		Assert.True(user.position == c.GetPoint(0));
		Renderer body = user.GetComponentInChildren<Renderer>();
		Engine.Frames(15);
		// Right after the reset the body is hidden for a time, then shown again.
		Assert.False(body.enabled);
		Engine.Frames(200);
		Assert.True(body.enabled);
		Assert.Equal(0f, Blackboard.Instance.fader.alpha);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PauseStopsTimeResumeRestoresItAndRetrySpendsAUnitOnARunningRace()
	{
		TestHost.Reset();
		RaceState race = RaceScene.NewRace(1, 1);
		Engine.Frames(200);
		Transform listener = race.display.raceCamera.transform;
		Tap(race.display.hud.pauseButton);
		Assert.Same(race.statePause, State(race));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(listener.position.y > 500);
		string time = race.display.hud.timeString;
		Engine.Frames(60);
		Assert.Equal(time, race.display.hud.timeString);

		Tap(race.statePause.pauseMenu.resumeButton);
		Engine.Frames(60);
		Assert.Same(race.stateRace, State(race));
		Assert.Equal(1f, Time.timeScale);
		Assert.True((listener.position - race.carUser.transform.position).magnitude < 20);
		Engine.Frame();
		Assert.NotEqual(time, race.display.hud.timeString);

		Blackboard board = Blackboard.Instance;
		Tap(race.display.hud.pauseButton);
		Tap(race.statePause.pauseMenu.retryButton);
		// Retry destroys the scene's RaceState; Unity's == reports it as null.
		Assert.True(race == null);
		race = RaceScene.NewRace(1, 1);
		// The Blackboard outlives the retry.
		Assert.Same(board, Blackboard.Instance);
		Engine.Frames(200);
		Assert.Same(race.stateRace, State(race));
		board.Load();
		// Retrying a running race spent one unit, leaving 4.
		Assert.Equal(4, board.saveGame.gasMeter.units);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ARaceWheelDraggedRoundByTheFingerSteersTheCar()
	{
		TestHost.Reset();
		RaceState race = RaceScene.NewRace(0, 1);
		Engine.Frames(200);
		race.carUser.rigidbody.velocity = race.carUser.transform.forward * 10;
		Vector3 c = race.display.wheel.transform.position;
		Camera ui = new GameObject("UICamera").AddComponent<Camera>();
		// A default camera looks along +z, so it faces the wheel from 5 units away.
		ui.transform.position = c - Vector3.forward * 5;
		ui.gameObject.AddComponent<InputManager>().inputCamera = ui;
		// World point to pixel position on the screen.
		Func<Vector3, Vector3> screen = p => Vector3.Scale(ui.WorldToViewportPoint(p), new Vector3(Screen.width, Screen.height, 0));
		WheelCollider front = race.carUser.GetComponent<SimpleCar>().wheelAxis[0].colliders[0];

		// An eighth of a turn clockwise is half of the wheel's lock: half of the car's 45 degrees to the right.
		Input.mousePosition = screen(c + Vector3.up * 0.4f);
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.mousePosition = screen(c + new Vector3(0.3f, 0.3f, 0));
		Engine.Frames(2);
		Assert.Equal(22.5f, front.steerAngle, 1);
		Input.SetMouseButton(0, false);
		Engine.Frames(2);
		// Releasing the finger re-centres the steering.
		Assert.Equal(0f, front.steerAngle, 1);
		Assert.Empty(Engine.exceptions);
	}

	public static void Tap(BoundingBoxButton _button)
	{
		InputManager.TouchDown(_button, Vector3.zero);
		// One frame between press and release.
		Engine.Frame();
		InputManager.TouchUp(_button, Vector3.zero);
		Engine.Frames(20);
	}
}
