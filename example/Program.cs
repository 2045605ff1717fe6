/*
 * Sets up one race of the career scene in code, runs it frame by frame and reports it. Main points
 * the save path at a temp folder, then builds the Blackboard, picks the race from the saved F1
 * stage, and builds an eight-point circuit and a RaceState with all its states. Main runs one
 * frame so the race creates its lap counter, cars and display. After that, each loop moves every
 * tracked car with Move and then steps the engine, until the race reaches its end state. The last
 * step reloads the save to print what the game stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part for one career race: builds the scene's objects, ticks frames, moves the cars
/// round the circuit as physics would and prints what the game reports and saves. The save game
/// is kept between runs, so each won race moves the career on.
/// </summary>
static class Program
{
	/// <summary>
	/// Seconds per frame, that is 20 frames a second; Move advances cars by the same step, so car
	/// travel matches game time.
	/// </summary>
	const float dt = 0.05f;

	static void Main()
	{
		Engine.Reset();
		Debug.writeToConsole = false;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "racing-example");
		Directory.CreateDirectory(Application.persistentDataPath);
		Views.Register();

		GameObject boardGo = new GameObject("Blackboard");
		boardGo.AddComponent<AdsConfig>();
		boardGo.AddComponent<AnalyticsConfig>();
		Blackboard board = boardGo.AddComponent<Blackboard>();
		board.fader = boardGo.AddComponent<Fader>();
		var stage = board.saveGame.careerProgression.GetTierProgression(0).Get(Blackboard.ScenarioType.F1);
		// The race index is the saved stage, capped at 5; stage 7 gives race 5.
		board.raceConfig.careerSettings.raceIdx = Math.Min(stage.raceSeriesStage, 5);
		board.raceConfig.CPUCars = Blackboard.RaceConfig.CreateCPUCars(3);
		board.raceConfig.nLaps = 2;
		Console.WriteLine("Career tier 0, F1 race " + board.raceConfig.careerSettings.raceIdx + ", money " + board.saveGame.money);

		// A round circuit of eight control points, 50 units across.
		Circuit path = new GameObject("Circuit").AddComponent<Circuit>();
		for(int i = 0; i < 8; i++)
		{
			GameObject p = new GameObject("P" + i);
			p.transform.parent = path.transform;
			// Each point is 45 degrees further clockwise seen from above, at radius 50; i = 2
			// gives (0, 0, -50).
			p.transform.position = new Vector3(Mathf.Cos(-i * Mathf.PI / 4), 0, Mathf.Sin(-i * Mathf.PI / 4)) * 50;
		}
		CircuitConf conf = new GameObject("CircuitConf").AddComponent<CircuitConf>();
		conf.circuit = path;

		RaceState race = new GameObject("RaceState").AddComponent<RaceState>();
		race.scenarioType = Blackboard.ScenarioType.F1;
		race.circuits = new CircuitConf[] { conf };
		race.cpuNames = new List<string> { "Alonso", "Brabham", "Clark", "Fangio" };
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
		// This first frame must come before reading race.lapCounter, carUser and display below.
		Engine.Frame(dt);

		LapCounter counter = race.lapCounter;
		Transform user = race.carUser.transform;
		counter.onLapCompleted += (d, lap) =>
		{
			// Lap 0 is not printed.
			if(lap > 0) Console.WriteLine(Clock(race) + " " + d.target.name + " completes lap " + lap);
		};
		counter.onPositionChanged += (d, pos) =>
		{
			// pos is zero-based, so 0 prints as the ordinal of 1.
			if(d.target == user) Console.WriteLine(Clock(race) + " You: " + RaceRankings.GetOrdinal(pos + 1));
		};

		FSM fsm = race.GetComponent<FSM>();
		Dictionary<Transform, Vector2> along = new Dictionary<Transform, Vector2>();
		string count = null;
		// The cap of 20000 frames is 1000 simulated seconds, in case the race never reaches its
		// end state.
		for(int f = 0; f < 20000 && fsm.GetCurrentState() != race.stateRaceEnd; f++)
		{
			BravoText countText = race.display.countdown.countText;
			// count keeps the last printed text, so each countdown step prints once and empty text
			// is skipped.
			if(countText.gameObject.activeInHierarchy && countText.text != count && countText.text != "") Console.WriteLine(count = countText.text);
			foreach(LapCounter.TargetData d in counter.data.ToArray())
			{
				// Cars move before the frame, so the game sees their new positions in the same
				// frame.
				Move(counter.circuit, d.target, along);
			}
			Engine.Frame(dt);
		}

		RaceRankings rankings = race.display.rankings;
		VehicleFeedback coins = user.GetComponent<VehicleFeedback>();
		Console.WriteLine("Finished " + rankings.message + " in " + race.display.hud.timeString + ", prize " + rankings.money + " + coins " + (coins.overtakeCoins + coins.driftCoins + coins.nitroCoins));
		foreach(RaceResults.Rank r in rankings.raceResults.ranks)
		{
			Console.WriteLine("  " + r.name + " " + RaceHud.FormatTime(r.time));
		}
		// Reloading from disk shows what the race actually saved, not the in-memory copy.
		board.Load();
		stage = board.saveGame.careerProgression.GetTierProgression(0).Get(Blackboard.ScenarioType.F1);
		Console.WriteLine("Saved: money " + board.saveGame.money + ", race series stage " + stage.raceSeriesStage);
		foreach(Exception e in Engine.exceptions) Console.WriteLine(e);
	}

	static string Clock(RaceState _race)
	{
		string time = _race.display.hud.timeString;
		return "[" + (time == "" ? "grid" : time) + "]";
	}

	/// <summary>
	/// Physics' part: a released car runs along the centre line, in its lane, at a share of its top
	/// speed that its AI's throttle (the handicap) scales.
	/// </summary>
	static void Move(Circuit _c, Transform _t, Dictionary<Transform, Vector2> _along)
	{
		// Kinematic cars are held by the game, for example on the grid, and are left alone.
		if(_t.rigidbody.isKinematic) return;
		Vector2 s;
		if(!_along.TryGetValue(_t, out s))
		{
			Vector3 n = _c.GetNormal(0), rel = _t.position - _c.GetPoint(0);
			// s.x is the distance along the centre line from point 0, negative for grid slots
			// behind it; s.y is the sideways lane offset, kept for the whole race.
			s = new Vector2(Vector3.Dot(rel, n), Vector3.Dot(rel, TRN2Utils.Perp(n)));
		}
		CarIA ia = _t.GetComponent<CarIA>();
		// With a topSpeed of 40 and a throttle of 1, speed is 30 a second, or 1.5 per frame; cars
		// with AI control off use 1.3.
		float speed = _t.GetComponent<SimpleCar>().topSpeed * 0.75f * (ia.controEnabled ? ia.accelerationMultiplier : 1.3f);
		s.x += speed * dt;
		_along[_t] = s;
		float rest = Mathf.Repeat(s.x, _c.GetTotalLength());
		int i = 0;
		// This walks the segments until the remainder fits, so i is the current segment and rest
		// is the distance into it.
		for(; rest > _c.GetLength(i); i++) rest -= _c.GetLength(i);
		Vector3 dir = s.x < 0 ? _c.GetNormal(0) : _c.GetDir(i);
		// Before the start line, the car runs straight along point 0's normal; after it, the car
		// runs along segment i, shifted by its lane offset.
		_t.position = (s.x < 0 ? _c.GetPoint(0) + dir * s.x : _c.GetPoint(i) + dir * rest) + TRN2Utils.Perp(dir) * s.y;
		_t.rotation = Quaternion.LookRotation(dir);
		// The velocity is set so that the game reads the car's speed and direction from the
		// rigidbody.
		_t.rigidbody.velocity = dir * speed;
	}
}
