using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Everything the player keeps between sessions; Blackboard.Load/Save write it as JSON.
/// </summary>
[Serializable]
public class SaveGame
{
	public Blackboard.Team team = Blackboard.Team.Red;
	public int money = 0;
	public int money2 = 0;
	public int upgragesCount = 0;
	public int gachaUses = 0;
	public int gachaFreeRounds = 0;
	public int instantDeliveryUsed = 0;
	public int lossesCounter = 0;
	public string lastRaceId = string.Empty;
	public string parseUser = null;
	public bool dailyRacesEnabled = false;
	public bool multiplayerEnabled = false;
	public TutorialInfo tutorialInfo = new TutorialInfo();
	public GameConfig gameConfig = new GameConfig();
	public CareerProgression careerProgression = new CareerProgression();
	public SelectedPart selectedPart = new SelectedPart();
	public GasMeter gasMeter = new GasMeter();
	public List<StageProgress> stages = new List<StageProgress>();
	
	/// <summary>
	/// The saved state of a championship stage; stages never saved before are unlocked.
	/// </summary>
	public StageProgress Stage(int _idx)
	{
		while(stages.Count <= _idx)
		{
			stages.Add(new StageProgress());
		}
		return stages[_idx];
	}
	
	[Serializable]
	public class StageProgress
	{
		public Blackboard.StageState state = Blackboard.StageState.Unlocked;
	}
	
	[Serializable]
	public class TutorialInfo
	{
		public enum MaintutorialState
		{
			InitialTutorial,
			Shop,
			Done
		}
		
		// This program has no career map to lead the initial tutorial, so a new game starts with it done.
		public MaintutorialState mainTutorialState = MaintutorialState.Done;
	}
	
	[Serializable]
	public class GameConfig
	{
		public enum ControlType
		{
			Wheel,
			Finger,
			Keyboard
		}
		
		public enum WheelPosition
		{
			Left,
			Right
		}
		
		public enum WheelSize
		{
			Small,
			Big
		}
		
		public ControlType controlType = ControlType.Wheel;
		public WheelPosition wheelPosition = WheelPosition.Right;
		public WheelSize wheelSize = WheelSize.Big;
	}
	
	[Serializable]
	public class CareerProgression
	{
		public List<TierProgression> tiers = new List<TierProgression>();
		public DailyRacesInfo dailyRacesInfo = new DailyRacesInfo();
		
		/// <summary>
		/// Tier 0 starts unlocked, later tiers locked.
		/// </summary>
		public TierProgression GetTierProgression(int _tier)
		{
			while(tiers.Count <= _tier)
			{
				TierProgression tp = new TierProgression();
				tp.locked = tiers.Count > 0;
				tiers.Add(tp);
			}
			return tiers[_tier];
		}
		
		/// <summary>
		/// The index of the highest unlocked tier.
		/// </summary>
		public int GetHighestTier()
		{
			int highest = 0;
			for(int i = 0; i < tiers.Count; i++)
			{
				if(!tiers[i].locked)
				{
					highest = i;
				}
			}
			return highest;
		}
		
		[Serializable]
		public class TierProgression
		{
			public bool locked = true;
			public List<CategoryProgression> categories = new List<CategoryProgression>();
			
			public CategoryProgression Get(Blackboard.ScenarioType _category)
			{
				while(categories.Count <= (int)_category)
				{
					categories.Add(new CategoryProgression());
				}
				return categories[(int)_category];
			}
			
			/// <summary>
			/// How far a category of a tier has got: races of the series won in order, and bosses beaten.
			/// </summary>
			[Serializable]
			public class CategoryProgression
			{
				public int raceSeriesStage = 0;
				public int bossStage = 0;
			}
		}
		
		[Serializable]
		public class DailyRacesInfo
		{
			public int dailyRaceIndex = 0;
		}
	}
	
	/// <summary>
	/// The parts the player has on each category's vehicle: the stat levels (VehicleSpecs.CarSpecs or
	/// BoatSpecs fields) and the look (VehicleSpecs.CommonSpecs fields).
	/// </summary>
	[Serializable]
	public class SelectedPart
	{
		public List<Dictionary<string, int>> parts = new List<Dictionary<string, int>>();
		
		public Dictionary<string, int> GetParts(Blackboard.ScenarioType _category)
		{
			while(parts.Count <= (int)_category)
			{
				parts.Add(DefaultParts((Blackboard.ScenarioType)parts.Count));
			}
			return parts[(int)_category];
		}
		
		static Dictionary<string, int> DefaultParts(Blackboard.ScenarioType _category)
		{
			Dictionary<string, int> dic = new Dictionary<string, int>();
			foreach(FieldInfo fi in VehicleSpecs.GetStatsType(_category).GetFields())
			{
				dic[fi.Name] = 1;
			}
			foreach(FieldInfo fi in typeof(VehicleSpecs.CommonSpecs).GetFields())
			{
				dic[fi.Name] = 0;
			}
			return dic;
		}
	}
}
