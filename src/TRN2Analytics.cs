/*
 * Builds analytics events for tutorials, races, purchases, sharing, login, fuel refills and app
 * exit, and sends each through AnalyticsManager.LogEventWithParams with an event name, one
 * key/value parameter and a dictionary of extra fields. Most events start from CreateStandardVars,
 * which reads balances and counters from Blackboard.Instance.saveGame and computes a
 * completed-race total with GetRacesCompleted. Race events add win and control-type fields through
 * CreateRaceVars. Career and boss race logging first calls CheckPlayerStuck, which updates the
 * saved loss streak and last race id on every call and may send its own "User Stuck" event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TRN2Analytics
{
	public static void LogTutorialEvent(string _id)
	{
		Dictionary<string, string> vars = CreateStandardVars();
		AnalyticsManager.LogEventWithParams("Tutorial Complete", "Tutorial ID", _id, vars);
	}
	
	public static void LogRaceCompleteEvent(Blackboard.ScenarioType _category, bool _win)
	{
		Blackboard.RaceConfig.CareerSettings career = Blackboard.Instance.raceConfig.careerSettings;
		
		// Since the first operand is a string, the char separators are appended as text. Tier 2,
		// category DIRT and raceIdx 4 give "Tier_2_DIRT_4", and this id is both the logged
		// parameter and the key for the loss streak.
		string id = "Tier_" + career.tier + '_' + _category + '_' + career.raceIdx;
			
		Dictionary<string, string> vars = null;
		// The stuck check must run before the vars are built because it updates the saved streak.
		// When it fires it fills vars through ref, so the completion event reuses the dictionary
		// already sent with "User Stuck".
		bool playerStuck = CheckPlayerStuck("Race ", id, _win, _category, career, ref vars);
		if (!playerStuck)
		{
			vars = CreateRaceVars(_win);
		}
		
		AnalyticsManager.LogEventWithParams("Race Complete", "Race ID", id, vars);
	}

	public static void LogBossRaceCompleteEvent(Blackboard.ScenarioType _category, bool _win, int _controlsId)
	{
		Blackboard.RaceConfig.CareerSettings career = Blackboard.Instance.raceConfig.careerSettings;
		string id = "Tier_" + career.tier + '_' + _category + '_' + career.raceIdx;
		
		Dictionary<string, string> vars = null;
		bool playerStuck = CheckPlayerStuck("Boss Race ", id, _win, _category, career, ref vars);
		if (!playerStuck)
		{
			vars = CreateRaceVars(_win);
		}
		
		AnalyticsManager.LogEventWithParams("Boss Race Complete", "Boss Race ID", id, vars);
	}
	
	public static void LogDailyRaceCompleteEvent(Blackboard.ScenarioType _category, bool _win, int _controlsId)
	{
		Blackboard.RaceConfig.CareerSettings career = Blackboard.Instance.raceConfig.careerSettings;
		// The daily id has no race index and skips the stuck check, so daily results never change
		// lossesCounter or lastRaceId.
		string id = "Tier_" + career.tier + '_' + _category;
		
		Dictionary<string, string> vars = CreateRaceVars(_win);
		
		AnalyticsManager.LogEventWithParams("Daily Race Complete", "Daily Race ID", id, vars);
	}

	/// <summary>
	/// The streak rises only for consecutive losses on the same id. A first loss on race A sets 1,
	/// the next two losses on A reach 3 and send "User Stuck" with a true return, and a fourth loss
	/// reaches 4 without another event. Any win sets the counter to 0, and _paramName becomes the
	/// event's parameter name.
	/// </summary>
	static bool CheckPlayerStuck(string _paramName, string _paramValue, bool _win, Blackboard.ScenarioType _category, Blackboard.RaceConfig.CareerSettings _careerSettings, ref Dictionary<string, string> vars)
	{
		bool ret = false;
		
		if (_win)
		{
			Blackboard.Instance.saveGame.lossesCounter = 0;
		}
		else
		{
			// A loss on an id different from the last recorded one starts a new streak at 1
			// instead of extending the old one.
			if (Blackboard.Instance.saveGame.lastRaceId != _paramValue)
			{
				Blackboard.Instance.saveGame.lossesCounter = 1;
			}
			else
			{
				Blackboard.Instance.saveGame.lossesCounter++;
				
				// The check is for equality, so each streak sends at most one stuck event.
				if (Blackboard.Instance.saveGame.lossesCounter == 3)
				{
					vars = CreateRaceVars(_win);
					
					AnalyticsManager.LogEventWithParams("User Stuck", _paramName, _paramValue, vars);
					
					ret = true;
				}
			}
		}
		
		// The id is saved after every result, win or loss, so a later loss on this race is
		// compared against it.
		Blackboard.Instance.saveGame.lastRaceId = _paramValue;
		
		return ret;
	}
	
	public static void LogMultiplayerRaceCompleteEvent()
	{
		Dictionary<string, string> vars = CreateStandardVars();
		
		AnalyticsManager.LogEventWithParams("Multiplayer Race Complete", "Opponent Type", "Facebook Friend", vars);
	}
	
	public static void LogUpgradePurchasedEvent(Blackboard.ScenarioType _category, string _part, int _idx, bool _isCoinType1)
	{
		Dictionary<string, string> vars = CreateStandardVars();
		vars.Add("Instant Delivery Used", "" + Blackboard.Instance.saveGame.instantDeliveryUsed);
		// The two payment flags are complementary: exactly one of them is 1.
		vars.Add("Using Coins", "" + (_isCoinType1 ? 1 : 0));
		vars.Add("Using Diamonds", "" + (_isCoinType1 ? 0 : 1));
		
		// The upgrade id joins the category string, part name and index with spaces.
		AnalyticsManager.LogEventWithParams("Upgrade Purchased", "Upgrade ID", VehicleSpecs.CategoryToStr(_category) + ' ' + _part + ' ' + _idx, vars);
	}
	
	public static void LogCustomizationPurchasedEvent(Blackboard.ScenarioType _category, string _part, int _idx, bool _isCoinType1)
	{
		Dictionary<string, string> vars = CreateStandardVars();
		vars.Add("Instant Delivery Used", "" + Blackboard.Instance.saveGame.instantDeliveryUsed);
		vars.Add("Using Coins", "" + (_isCoinType1 ? 1 : 0));
		vars.Add("Using Diamonds", "" + (_isCoinType1 ? 0 : 1));
		
		AnalyticsManager.LogEventWithParams("Customization Purchased", "Customization ID", VehicleSpecs.CategoryToStr(_category) + ' ' + _part + ' ' + _idx, vars);
	}
	
	public static void LogInstantDeliveryEvent(Blackboard.ScenarioType _category, string _part, int _idx)
	{
		Dictionary<string, string> vars = CreateStandardVars();
		vars.Add("Instant Delivery Used", "" + Blackboard.Instance.saveGame.instantDeliveryUsed);

		// Instant delivery logs under the same "Upgrade ID" parameter name and id format as an
		// upgrade purchase.
		AnalyticsManager.LogEventWithParams("Instant Delivery", "Upgrade ID", VehicleSpecs.CategoryToStr(_category) + ' ' + _part + ' ' + _idx, vars);
	}
	
	public static void LogIAPCompleteEvent(string _id)
	{
		Dictionary<string, string> vars = CreateStandardVars();
		vars.Add("Tiers Unlocked", "" + Blackboard.Instance.saveGame.careerProgression.GetHighestTier());
		
		AnalyticsManager.LogEventWithParams("IAP Complete", "IAP Name", _id, vars);
		
		//check if "first IAP"
		if (StoreManager.GetPurchasesCount() == 1)
		{
			// This fires only while the store reports exactly one purchase at this point, and it
			// sends the same vars dictionary again.
			AnalyticsManager.LogEventWithParams("First IAP", "IAP Name", _id, vars);
		}
	}
	
	public static void LogPrizeMachineUsedEvent()
	{
		// This dictionary is built by hand instead of with CreateStandardVars, so it has no
		// "Upgrades Purchased" key. It adds the raw purchase count, and gachaUses is reported as
		// "Number of Spins".
		Dictionary<string, string> vars = new Dictionary<string, string>();
		
		vars.Add("Coin Balance", "" + Blackboard.Instance.saveGame.money);
		vars.Add("Diamonds Balance", "" + Blackboard.Instance.saveGame.money2);
		vars.Add("IAP Made", "" + (StoreManager.GetPurchasesCount() > 0 ? 1 : 0));
		vars.Add("Number of Races Completed", "" + GetRacesCompleted());
		vars.Add("Number IAP Made", "" + (StoreManager.GetPurchasesCount()));
		vars.Add("Number of Spins", "" + Blackboard.Instance.saveGame.gachaUses);
		
		AnalyticsManager.LogEventWithParams("Prize Machine Used", "Tier used", "0", vars);
	}
	
	/// <summary>
	/// Nothing is logged when neither a MenuState nor a RaceState object is found.
	/// </summary>
	public static void LogUserExitEvent()
	{
		string state = GetCurrentGlobalState();
		if (state == null)
			return;
		Dictionary<string, string> vars = new Dictionary<string, string>();
		// The event has no extra fields, only the state string.
		AnalyticsManager.LogEventWithParams("User Exit", "Screen/State", state, vars);
	}
	
	public static void LogPictureShareEvent(string _scenarioType)
	{
		Dictionary<string, string> vars = CreateStandardVars();
		AnalyticsManager.LogEventWithParams("Picture Share", "Vehicle", _scenarioType, vars);
	}

	public static void LogFacebookLoginEvent()
	{	
		Dictionary<string, string> vars = CreateStandardVars();
		vars.Add("Number IAP Made", "" + (StoreManager.GetPurchasesCount()));
		AnalyticsManager.LogEventWithParams("Facebook Login","Log-in", "Yes",vars);
	}

	public static void LogFuelRefillEvent(string refillType)
	{
		Dictionary<string, string> vars = CreateStandardVars();
		AnalyticsManager.LogEventWithParams("Refill Purchased", "Refill type", refillType, vars);
	}

	/// <summary>
	/// Adds raceSeriesStage and bossStage for scenario values 0 to 2 in every tier below
	/// GetHighestTier. If tier 0 holds 3 and 1 for one scenario and zeros elsewhere, with a highest
	/// tier of 1, the total is 4. A highest tier of 0 gives 0.
	/// </summary>
	public static int GetRacesCompleted()
	{
		int racesCompleted = 0;
		SaveGame.CareerProgression cp = Blackboard.Instance.saveGame.careerProgression;
		int count = cp.GetHighestTier();
		for (int i = 0; i < count; i++)
		{
			for (int ct = 0; ct < 3; ct++)
			{
				racesCompleted += cp.GetTierProgression(i).Get((Blackboard.ScenarioType)ct).raceSeriesStage;
				racesCompleted += cp.GetTierProgression(i).Get((Blackboard.ScenarioType)ct).bossStage;
			}
		}
		return racesCompleted;
	}
	
	static Dictionary<string, string> CreateRaceVars(bool _win)
	{
		Dictionary<string, string> vars = CreateStandardVars();
			
		vars.Add("Race Won", "" + (_win ? 1 : 0));
		// The controls value comes from the saved game config, not from any caller argument.
		vars.Add("Controls ID", "" + ((int)Blackboard.Instance.saveGame.gameConfig.controlType));
		return vars;
	}
	
	static Dictionary<string, string> CreateStandardVars()
	{
		// Callers add more keys with Dictionary.Add, which throws on a key that already exists, so
		// any new field needs a key not listed here.
		Dictionary<string, string> vars = new Dictionary<string, string>();
		
		vars.Add("Coin Balance", "" + Blackboard.Instance.saveGame.money);
		vars.Add("Diamonds Balance", "" + Blackboard.Instance.saveGame.money2);
		vars.Add("Upgrades Purchased", "" + Blackboard.Instance.saveGame.upgragesCount);
		vars.Add("Prize Machine Uses", "" + Blackboard.Instance.saveGame.gachaUses);
		vars.Add("IAP Made", "" + (StoreManager.GetPurchasesCount() > 0 ? 1 : 0));
		vars.Add("Number of Races Completed", "" + GetRacesCompleted());
		return vars;
	}
	
	static string GetCurrentGlobalState()
	{
		string ret = null;
		// If both objects are found, MenuState wins and RaceState is ignored. If neither is found,
		// the method returns null.
		MenuState stateM = UnityEngine.Object.FindObjectOfType(typeof(MenuState)) as MenuState;
		RaceState stateR = UnityEngine.Object.FindObjectOfType(typeof(RaceState)) as RaceState;
		
		if (stateM != null)
		{
			// Both the MenuState and RaceState branches expect an FSM component on the same game
			// object. A menu state other than the four listed leaves the result null.
			FSM.State state = stateM.gameObject.GetComponent<FSM>().GetCurrentState();
			if (state == stateM.stateMainMenu)
				ret = "main menu state";
			else
			if (state == stateM.stateOptions)
				ret = "options state";
			else
			if (state == stateM.stateAssynchMultiplayer)
				ret = "assynch multiplayer state";
			else
			if (state == stateM.stateFacebookMultiplayer)
				ret = "facebook multiplayer state";
		}
		else
		if (stateR != null)
		{
			FSM.State state = stateR.gameObject.GetComponent<FSM>().GetCurrentState();
			// A scenario type outside these three leaves ret null, and the later += then yields
			// only the state text. A race state not listed below leaves only the prefix, such as
			// "F1 race ".
			switch (stateR.scenarioType)
			{
				case Blackboard.ScenarioType.F1:
					ret = "F1 race ";
					break;
				case Blackboard.ScenarioType.DIRT:
					ret = "offroad race ";
					break;
				case Blackboard.ScenarioType.WATER:
					ret = "boat race, ";
					break;
			}
			if (state == stateR.stateCountdown)
				ret += "countdown state";
			else
			if (state == stateR.stateRace)
				ret += "race state";
			else
			if (state == stateR.statePause)
				ret += "pause state";
			else
			if (state == stateR.stateRaceEnd)
				ret += "end race state";
			else
			if (state == stateR.stateResetCar)
				ret += "reset car state";
		}
		
		return ret;
	}
}
