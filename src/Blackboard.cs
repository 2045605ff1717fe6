using UnityEngine;
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// The scene's shared data: the save game, the race being set up, the game data and the online match.
/// AdsConfig and AnalyticsConfig live as components on the same GameObject.
/// </summary>
public class Blackboard : MonoBehaviour
{
	public enum GameMode
	{
		Standard,
		TimeTrial,
		VsAsynch
	}
	
	public enum ScenarioType
	{
		F1,
		DIRT,
		WATER
	}
	
	public enum StageState
	{
		Locked,
		Unlocked,
		Completed
	}
	
	/// <summary>
	/// Ordered like the kids of the team screen.
	/// </summary>
	public enum Team
	{
		Red,
		Blue,
		Green
	}
	
	/// <summary>
	/// Scene names; a stage's scene is an index in here, and time attack pages one scene at a time.
	/// </summary>
	public static string[] trackPaths = { "race_f1", "race_dirt", "race_water" };
	
	public const string saveFileName = "savegame.json";
	public const string gameDataFile = "Data/GameData.json";
	
	public static Blackboard Instance;
	
	public RaceConfig raceConfig = new RaceConfig();
	public SaveGame saveGame = new SaveGame();
	public CareerDef careerDef = new CareerDef();
	public StagesDef stagesDef = new StagesDef();
	public VehicleSpecs vehicleSpecs = new VehicleSpecs();
	public GameParams gameParams = new GameParams();
	public Fader fader;
	public AssynchMatchInfo assynchMatchInfo = new AssynchMatchInfo();
	
	/// <summary>
	/// The tank is part of the save game, so it is kept across saves.
	/// </summary>
	public GasMeter gasMeter
	{
		get { return saveGame.gasMeter; }
		set { saveGame.gasMeter = value; }
	}
	
	[Serializable]
	public class AssynchMatchInfo
	{
		public User user;
		public Match match;
	}
	
	[Serializable]
	public class RaceConfig
	{
		public GameMode gameMode = GameMode.Standard;
		public int nCars = 8;
		public int circuitIdx = 0;
		public int nLaps = 3;
		public CPUCar[] CPUCars = CreateCPUCars(7);
		public CPUSettings cpuSettings = new CPUSettings();
		public HandicapSettings handicapSettings = new HandicapSettings();
		public CareerSettings careerSettings = new CareerSettings();
		
		[Serializable]
		public class CPUCar
		{
			public string name;
			public System.Collections.Generic.Dictionary<string, int> carConfig;
		}
		
		/// <summary>
		/// Car stats on the 0..10 scale of the upgrade levels.
		/// </summary>
		[Serializable]
		public class CPUSettings
		{
			public float speed = 5;
			public float accel = 5;
			public float stiffness = 5;
		}
		
		[Serializable]
		public class HandicapSettings
		{
			public int targetCPU = 2;
			public float handicapOffset = -10f;
			public float hardPathOffset = -10f;
			public float minHandicap = -0.2f;
			public float maxHandicap = 0.2f;
		}
		
		[Serializable]
		public class CareerSettings
		{
			public int tier = 0;
			public int raceIdx = 0;
			public TierNode.ItemType tierItem = TierNode.ItemType.Race;
			public bool ignoreCareerSettings = false;
		}
		
		public static CPUCar[] CreateCPUCars(int _count)
		{
			CPUCar[] cars = new CPUCar[Mathf.Max(0, _count)];
			for(int i = 0; i < cars.Length; i++)
			{
				cars[i] = new CPUCar();
			}
			return cars;
		}
	}
	
	/// <summary>
	/// The one Blackboard is kept across level loads; one in a later scene leaves.
	/// </summary>
	void Awake()
	{
		if(Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		LoadGameData();
		Load();
	}
	
	public static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, saveFileName); }
	}
	
	static JsonSerializerSettings JsonSettings
	{
		get
		{
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
			return settings;
		}
	}
	
	/// <summary>
	/// Reads the save game; a missing or unreadable file gives a new game.
	/// </summary>
	public void Load()
	{
		saveGame = null;
		if(File.Exists(SavePath))
		{
			try
			{
				saveGame = JsonConvert.DeserializeObject<SaveGame>(File.ReadAllText(SavePath), JsonSettings);
			}
			catch(JsonException e)
			{
				Debug.LogWarning("Save game unreadable, starting a new game: " + e.Message);
			}
		}
		if(saveGame == null)
		{
			saveGame = new SaveGame();
		}
	}
	
	public void Save()
	{
		File.WriteAllText(SavePath, JsonConvert.SerializeObject(saveGame, Formatting.Indented, JsonSettings));
	}
	
	/// <summary>
	/// Career, stages, vehicle specs and game params shipped in src/Data; what the file leaves out keeps its default.
	/// </summary>
	void LoadGameData()
	{
		string path = Path.Combine(AppContext.BaseDirectory, gameDataFile);
		if(!File.Exists(path))
		{
			Debug.LogWarning("Game data not found: " + path);
			return;
		}
		JObject data = JObject.Parse(File.ReadAllText(path));
		JsonSerializer serializer = JsonSerializer.Create(JsonSettings);
		if(data["careerDef"] != null) careerDef = data["careerDef"].ToObject<CareerDef>(serializer);
		if(data["stagesDef"] != null) stagesDef = data["stagesDef"].ToObject<StagesDef>(serializer);
		if(data["vehicleSpecs"] != null) vehicleSpecs = data["vehicleSpecs"].ToObject<VehicleSpecs>(serializer);
		if(data["gameParams"] != null) gameParams = data["gameParams"].ToObject<GameParams>(serializer);
	}
}
