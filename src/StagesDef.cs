using System;
using System.Collections.Generic;

/// <summary>
/// The championship stages in the order track select shows them.
/// </summary>
[Serializable]
public class StagesDef
{
	public List<Stage> stages = new List<Stage>();
	
	/// <summary>
	/// A stage is raced on circuit circuitIdx of scene Blackboard.trackPaths[scene]; tier and raceIdx
	/// name its race in the career.
	/// </summary>
	[Serializable]
	public class Stage
	{
		public string name;
		public int scene;
		public int circuitIdx;
		public int nLaps = 3;
		public int tier;
		public int raceIdx;
	}
}
