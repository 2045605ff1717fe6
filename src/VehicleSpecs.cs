using System;
using System.Collections.Generic;

/// <summary>
/// What a vehicle is made of. CarSpecs and BoatSpecs name the stat levels (0..10) a car or a boat is
/// upgraded in, CommonSpecs the looks every category chooses from; a car's parts are a dictionary
/// keyed by these field names. commonSizes holds, per category, how many choices each look has.
/// </summary>
[Serializable]
public class VehicleSpecs
{
	public class CarSpecs
	{
		public int speed;
		public int acceleration;
		public int handling;
	}
	
	public class BoatSpecs
	{
		public int speed;
		public int acceleration;
		public int handling;
	}
	
	public class CommonSpecs
	{
		public int body;
		public int color;
		public int decal;
	}
	
	public List<Dictionary<string, int>> commonSizes = new List<Dictionary<string, int>>();
	
	/// <summary>
	/// The number of choices of a look for a category; 1 when the data does not name it.
	/// </summary>
	public int GetSize(Blackboard.ScenarioType _category, string _part)
	{
		int size;
		if((int)_category < commonSizes.Count && commonSizes[(int)_category].TryGetValue(_part, out size))
		{
			return size;
		}
		return 1;
	}
	
	public static Type GetStatsType(Blackboard.ScenarioType _category)
	{
		return _category == Blackboard.ScenarioType.WATER ? typeof(BoatSpecs) : typeof(CarSpecs);
	}
	
	public static string CategoryToStr(Blackboard.ScenarioType _category)
	{
		switch(_category)
		{
			case Blackboard.ScenarioType.F1:
				return "F1";
			case Blackboard.ScenarioType.DIRT:
				return "Offroad";
			case Blackboard.ScenarioType.WATER:
				return "Boat";
		}
		return _category.ToString();
	}
}
