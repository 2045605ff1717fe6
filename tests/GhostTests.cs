/*
 * Runs races through RaceScene to check four things. A time-trial ghost is kept until a faster run
 * replaces it. A cut ghost file is ignored and then rewritten. A recorded ghost replays its
 * samples and then hands over to the AI. Daily-race and debug-menu setups give the cars the
 * expected stats. TimeTrial resets the engine between runs but keeps persistentDataPath, so the
 * ghost saved by one run is there for the next.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GhostTests
{
	static RaceState TimeTrial(float _speed)
	{
		// persistentDataPath is saved around Engine.Reset and put back, so the ghost file written
		// under it stays reachable from one run to the next.
		string dataPath = Application.persistentDataPath;
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		Views.Register();
		RaceState race = RaceScene.NewRace(0, 1, b => b.raceConfig.gameMode = Blackboard.GameMode.TimeTrial);
		// Drives at the given constant speed until the race reaches its end state.
		RaceScene.Drive(race, t => _speed, () => RaceScene.State(race) == race.stateRaceEnd);
		return race;
	}

	[Fact]
	public void TimeTrialKeepsTheGhostUntilAFasterRun()
	{
		TestHost.Reset();
		// At speed 14 the first run wins and leaves a ghost. A run at 12 then loses to it and
		// leaves the saved time unchanged. A run at 16 wins and must beat the old time by more
		// than a second.
		Assert.Equal("You win", TimeTrial(14).display.rankings.message);
		float best = GhostData.Load(TRN2Utils.GetGhostPath()).raceTime;
		Assert.Equal("You Lose", TimeTrial(12).display.rankings.message);
		Assert.Equal(best, GhostData.Load(TRN2Utils.GetGhostPath()).raceTime);
		Assert.Equal("You win", TimeTrial(16).display.rankings.message);
		Assert.True(GhostData.Load(TRN2Utils.GetGhostPath()).raceTime < best - 1);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ACutGhostFileIsRacedWithoutAndReplaced()
	{
		TestHost.Reset();
		TimeTrial(14);
		string path = TRN2Utils.GetGhostPath();
		byte[] bytes = File.ReadAllBytes(path);
		// Keeps only the first half of the file's bytes.
		File.WriteAllBytes(path, bytes[..(bytes.Length / 2)]);
		// The run at 12 wins, so the cut ghost was not raced, and a readable ghost is saved in its
		// place.
		Assert.Equal("You win", TimeTrial(12).display.rankings.message);
		Assert.NotNull(GhostData.Load(path));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void GhostReplaysItsRunThenAIDrivesOnAtItsFinalSpeed()
	{
		TestHost.Reset();
		RaceState race = RaceScene.NewRace(0, 1, b =>
		{
			b.raceConfig.gameMode = Blackboard.GameMode.TimeTrial;
			GhostData ghost = new GhostData();
			// Three samples, one second apart, at z = 10 - 5i², that is 10, 5 and -10, with a race
			// time of 30.
			for(int i = 0; i < 3; i++)
			{
				GhostData.Sample s = new GhostData.Sample();
				s.time = i;
				s.position = new Vector3(50, 0, 10 - i * i * 5);
				s.rotation = Quaternion.identity;
				ghost.samples.Add(s);
			}
			ghost.raceTime = 30;
			ghost.Save(TRN2Utils.GetGhostPath());
		});
		GhostPlayer player = Object.FindObjectOfType<GhostPlayer>();
		CarIA ia = player.GetComponent<CarIA>();
		Engine.Frames(30, 0.05f);
		// After 30 frames of 0.05 s the ghost still stands on its first sample.
		Assert.True(player.transform.position == new Vector3(50, 0, 10));
		while(player.time < 1.5f) Engine.Frame(0.05f);
		// Between the samples at times 1 and 2, z falls from 5 to -10, 15 per second, so at time t
		// the expected z is 5 - 15(t - 1).
		Assert.True(player.transform.position == new Vector3(50, 0, 5 - 15 * (player.time - 1)));
		// While samples remain, the AI is not driving.
		Assert.False(ia.controEnabled);
		// Twenty more frames, one second, take the ghost past its last sample at time 2.
		Engine.Frames(20, 0.05f);
		Assert.True(ia.controEnabled);
		Assert.False(player.rigidbody.isKinematic);
		// Past the last sample the AI drives and the body is no longer kinematic, with the last
		// segment's speed of -15 on z.
		Assert.True(player.rigidbody.velocity == new Vector3(0, 0, -15));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void DailyRaceCarHasStats7To9AndTheCPUCarsTheSame()
	{
		// Five runs, each from a fresh reset, and each must meet the same ranges.
		for(int n = 0; n < 5; n++)
		{
			TestHost.Reset();
			RaceState race = RaceScene.NewRace(3, 1, b => b.raceConfig.careerSettings.tierItem = TierNode.ItemType.DailyRace);
			SimpleCar user = race.carUser.GetComponent<SimpleCar>();
			Assert.InRange(user.topSpeed, 22, 24);
			Assert.InRange(user.pushForce, 116, 132);
			foreach(SimpleCar car in Object.FindObjectsOfType<SimpleCar>())
			{
				// Every car, the user's included, must share the user's top speed and push force,
				// and there is no CPU handicap target.
				Assert.Equal(user.topSpeed, car.topSpeed);
				Assert.Equal(user.pushForce, car.pushForce);
			}
			Assert.Equal(0, Blackboard.Instance.raceConfig.handicapSettings.targetCPU);
		}
	}

	[Fact]
	public void DebugMenuGoTunesTheCarsAndHandicapThenCountsDown()
	{
		TestHost.Reset();
		RaceState race = RaceScene.NewRace(3, 1, b => b.raceConfig.careerSettings.ignoreCareerSettings = true);
		// ignoreCareerSettings starts the race in the debug menu state.
		Assert.Same(race.stateDebugMenu, RaceScene.State(race));
		DebugMenu menu = Object.FindObjectOfType<DebugMenu>();
		// One frame lets the menu start before its buttons are tapped.
		Engine.Frame();
		RaceTests.Tap(menu.speed.plusButton);
		RaceTests.Tap(menu.CPUspeed.minusButton);
		RaceTests.Tap(menu.offset.plusButton);
		RaceTests.Tap(menu.goButton);
		Assert.Same(race.stateCountdown, RaceScene.State(race));
		Assert.False(menu.gameObject.activeSelf);
		// After one plus on speed, one minus on CPU speed and one plus on offset, the user's car
		// is at 20.1, the others at 19.9 and the offset at -9.9, each compared to 3 digits.
		Assert.Equal(20.1f, race.carUser.GetComponent<SimpleCar>().topSpeed, 3);
		foreach(SimpleCar car in Object.FindObjectsOfType<SimpleCar>())
		{
			if(car.gameObject != race.carUser) Assert.Equal(19.9f, car.topSpeed, 3);
		}
		Assert.Equal(-9.9f, Blackboard.Instance.raceConfig.handicapSettings.handicapOffset, 3);
		Assert.Empty(Engine.exceptions);
	}
}
