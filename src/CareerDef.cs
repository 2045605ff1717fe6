using System;

/// <summary>
/// The career: per tier, for each category (indexed by Blackboard.ScenarioType) the ladder races and
/// the boss races with their rewards in coins (reward) and diamonds (reward2).
/// </summary>
[Serializable]
public class CareerDef
{
	public Tier[] tier = new Tier[0];
	
	[Serializable]
	public class Tier
	{
		public TierRaces[] tierRaces = new TierRaces[0];
		public int dailyRacesReward;
		public int multiplayerReward;
	}
	
	[Serializable]
	public class TierRaces
	{
		public RaceList ladderRaces = new RaceList();
		public RaceList bossRaces = new RaceList();
	}
	
	[Serializable]
	public class RaceList
	{
		public Race[] races = new Race[0];
	}
	
	[Serializable]
	public class Race
	{
		public int reward;
		public int reward2;
	}
}
