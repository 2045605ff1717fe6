/*
 * Covers ad providers, analytics back ends and local notifications against fake SDK classes that
 * record calls in static lists and counters. Board resets the host and adds a Blackboard with its
 * AdsConfig and AnalyticsConfig, which the ad and analytics code read. Ga flattens recorded
 * GameAnalytics events into comma-joined names with an optional "=value", so one string comparison
 * checks both order and values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Ads, analytics and local notifications (issues 3, 4, 5).
public class ServicesTests
{
	static Blackboard Board() { TestHost.Reset(); return TestHost.NewBlackboard(); }

	/// <summary>
	/// Events without a value appear as the bare name, for example "TEST", and those with one as
	/// "name=value", for example "Coin Balance=120".
	/// </summary>
	static string Ga() { return string.Join(",", GA.events.Select(e => e.eventName + (e.value.HasValue ? "=" + e.value : ""))); }

	[Fact]
	public void AdsTestButtonShowsOneInterstitialAndCachesTheNext()
	{
		TestHost.Reset();
		new GameObject("AdsTest").AddComponent<AdsTest>();
		GUILayout.Press("Show Next Default Interstitial");
		Engine.Frame();
		Assert.Equal(1, GAdsLibManager.interstitialsShown);
		Assert.True(GAdsLibManager.hasCachedInterstitial);
	}

	[Fact]
	public void ChartboostShowsWhenCachedAndOtherwiseOnlyCaches()
	{
		Board().GetComponent<AdsConfig>().chartboostConfig.adZoneNameDefault = "menu";
		AdsChartboost ads = new AdsChartboost();
		// Nothing is cached at first, so the first call only caches; the second shows "menu" and
		// uses up the cache.
		ads.ShowInterstitial(ads.defaultZoneId);
		Assert.Empty(Chartboost.shown);
		ads.ShowInterstitial(ads.defaultZoneId);
		Assert.Equal(new[] { "menu" }, Chartboost.shown);
		Assert.False(Chartboost.hasCachedInterstitial("menu"));
	}

	[Fact]
	public void AdRallyFallsBackToTheDefaultZoneOnAnEmptyOne()
	{
		Board().GetComponent<AdsConfig>().adRallyConfig.adZoneNameDefault = "menu";
		AdsAdRally ads = new AdsAdRally();
		ads.CacheInterstitial(ads.defaultZoneId);
		// The empty zone falls back to the default zone that was preloaded; the fake records this
		// single show with a null zone name.
		ads.ShowInterstitial("");
		Assert.Equal(new[] { "menu" }, FuseAPI.preloadedAds);
		Assert.Equal(new string[] { null }, FuseAPI.shownAds);
	}

	[Fact]
	public void FuseManagerStartsOneSessionForAllCallers()
	{
		TestHost.Reset();
		FuseManager.OnSessionLogginError("reset"); // what the SDK's login error does: back to not started
		Blackboard board = new GameObject("Blackboard").AddComponent<Blackboard>();
		List<string> log = new List<string>();
		Func<string, Action> ok = n => () => log.Add(n);
		Func<string, Action<string>> err = n => e => log.Add(n + "!" + e.Split(' ')[0]);
		// Before any AnalyticsConfig exists, a and b each get an error whose first word is
		// AnalyticsConfig, yet both stay waiting and get the later error too.
		FuseManager.Initialize(ok("a"), err("a"));
		FuseManager.Initialize(ok("b"), err("b"));
		board.gameObject.AddComponent<AnalyticsConfig>().FuseAndroidApiKey = "";
		// With the config present but the key empty, c and d join the same pending session: only
		// one session is started, and after two frames all four waiting callers get an error whose
		// first word is "3".
		FuseManager.Initialize(ok("c"), err("c"));
		FuseManager.Initialize(ok("d"), err("d"));
		Assert.Equal(1, FuseAPI.sessionsStarted);
		Engine.Frames(2);
		board.GetComponent<AnalyticsConfig>().FuseAndroidApiKey = "key";
		// With a real key, a second session starts; e succeeds, and f, arriving after that session
		// is up, succeeds without starting a third.
		FuseManager.Initialize(ok("e"), err("e"));
		Engine.Frames(2);
		FuseManager.Initialize(ok("f"), err("f"));
		Assert.Equal(2, FuseAPI.sessionsStarted);
		Assert.Equal("a!AnalyticsConfig b!AnalyticsConfig a!3 b!3 c!3 d!3 e f", string.Join(" ", log));
		Assert.NotNull(board.GetComponentInChildren<FuseAPI>());
	}

	[Fact]
	public void AnalyticsTestButtonsSendGameAnalyticsEvents()
	{
		Board();
		new GameObject("AnalyticsTest").AddComponent<AnalyticsTest>();
		GUILayout.Press("Log Test event");
		GUILayout.Press("Log Test event With Params");
		Engine.Frame();
		// The button with parameters sends three events, test0 to test2.
		Assert.Equal("TEST,TEST_WITH_PARAMS:test0,TEST_WITH_PARAMS:test1,TEST_WITH_PARAMS:test2", Ga());
	}

	[Fact]
	public void RaceCompleteSendsTheRaceIdWithTheStandardVariables()
	{
		Blackboard board = Board();
		board.raceConfig.careerSettings.tier = 2;
		board.raceConfig.careerSettings.raceIdx = 4;
		board.saveGame.money = 120;
		TRN2Analytics.LogRaceCompleteEvent(Blackboard.ScenarioType.DIRT, true);
		// The race id is built from tier 2, the DIRT scenario and race index 4; Replace strips
		// that prefix so only the standard variables, in their fixed order, remain.
		Assert.Equal("Coin Balance=120,Diamonds Balance=0,Upgrades Purchased=0,Prize Machine Uses=0,IAP Made=0,Number of Races Completed=0,Race Won=1,Controls ID=0",
			Ga().Replace("Race Complete:Race ID:Tier_2_DIRT_4:", ""));
	}

	[Fact]
	public void UserStuckOnExactlyTheThirdLossInARowAndAWinResets()
	{
		Board();
		// Each race clears the log and counts its "User Stuck:" events. The third loss in a row
		// sends eight and the fourth none; a win resets the run, so three more losses send eight
		// again.
		Func<bool, int> race = win => {
			GA.events.Clear();
			TRN2Analytics.LogRaceCompleteEvent(Blackboard.ScenarioType.F1, win);
			return GA.events.Count(e => e.eventName.StartsWith("User Stuck:"));
		};
		Assert.Equal(new[] { 0, 0, 8, 0, 0, 0, 0, 8 }, new[] { false, false, false, false, true, false, false, false }.Select(race));
	}

	[Fact]
	public void RacesCompletedCountsOnlyTiersBelowTheHighest()
	{
		SaveGame.CareerProgression cp = Board().saveGame.careerProgression;
		// Tier 0 holds 3 series races plus 1 boss race, and tier 1 holds 2. With only tier 0
		// unlocked nothing is counted; unlocking tier 1 counts tier 0's 3 + 1 = 4 and leaves the
		// highest tier out.
		cp.GetTierProgression(0).Get(Blackboard.ScenarioType.F1).raceSeriesStage = 3;
		cp.GetTierProgression(0).Get(Blackboard.ScenarioType.WATER).bossStage = 1;
		cp.GetTierProgression(1).Get(Blackboard.ScenarioType.DIRT).raceSeriesStage = 2;
		Assert.Equal(0, TRN2Analytics.GetRacesCompleted());
		cp.GetTierProgression(1).locked = false;
		Assert.Equal(4, TRN2Analytics.GetRacesCompleted());
	}

	[Fact]
	public void UserExitNamesTheMenusOrTheRacesState()
	{
		Board();
		// GameAnalytics sends nothing for User Exit's empty variables, so the name is read where it is made.
		Func<object> state = () => typeof(TRN2Analytics).GetMethod("GetCurrentGlobalState", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		RaceState race = new GameObject("race").AddComponent<RaceState>();
		race.scenarioType = Blackboard.ScenarioType.DIRT;
		race.stateResetCar = new RaceState.StateResetCar();
		race.gameObject.AddComponent<FSM>().ChangeState(race.stateResetCar);
		// The DIRT scenario is reported as "offroad".
		Assert.Equal("offroad race reset car state", state());
		MenuState menu = new GameObject("menu").AddComponent<MenuState>();
		PauseMenu pause = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(UIViews.pauseMenuPath))).GetComponent<PauseMenu>();
		// The pause menu's exit button serves as the options state's back button.
		menu.stateOptions = new MenuState.StateOptions { pauseMenu = pause, backButton = pause.exitButton };
		menu.gameObject.AddComponent<FSM>().ChangeState(menu.stateOptions);
		Assert.Equal("options state", state());
	}

	[Fact]
	public void FuseBoxxDropsNonNumericVariables()
	{
		Board();
		// "red" is not numeric and is dropped, while "time" is parsed to 3.5f, leaving one
		// variable.
		new AnalyticsFuseBoxx().LogEventWithParams("Win", "level", "3", new Dictionary<string, string> { { "time", "3.5" }, { "car", "red" } });
		FuseAPI.LoggedEvent e = FuseAPI.events.Single();
		Assert.Equal("Win level 3 1", e.name + " " + e.paramName + " " + e.paramValue + " " + e.variables.Count);
		Assert.Equal(3.5f, e.variables["time"]);
	}

	[Fact]
	public void FlurryJoinsTheEventNameAsItsCommentSays()
	{
		TestHost.Reset();
		// The event name is the base name, the parameter name and "_" plus its value: "Win" +
		// "level" + "_3".
		new AnalyticsFlurryAndroid("key").LogEventWithParams("Win", "level", "3", new Dictionary<string, string> { { "time", "12" } });
		FlurryAndroid.LoggedEvent e = FlurryAndroid.events.Single();
		Assert.Equal("Winlevel_3", e.eventName);
		Assert.Equal("12", e.parameters["time"]);
	}

	[Fact]
	public void AndroidNotificationsReachTheDeviceAndCancelAllLeavesNone()
	{
		TestHost.Reset();
		NotificationsAndroid n = new NotificationsAndroid();
		// Ids start at 0 and rise; 1.5 s is stored as 1500 ms, and the icon and sound are stored
		// without their file extensions.
		n.ScheduleNotification(1.5f, "Fuel", "Tank full", "icon.png", "ding.wav");
		n.ScheduleNotification(60f, "Race", "Come back", "icon", "ding");
		SortedDictionary<int, LocalNotificationDevice.Notification> d = LocalNotificationDevice.instance.notifications;
		Assert.Equal(new[] { 0, 1 }, d.Keys);
		Assert.Equal("1500 Fuel Tank full icon ding", d[0].delayMillis + " " + d[0].title + " " + d[0].message + " " + d[0].icon + " " + d[0].sound);
		n.CancelAll();
		Assert.Empty(d);
		// The -1 default tells a missing key apart from the stored count of 0.
		Assert.Equal(0, PlayerPrefs.GetInt("NumOfAndroidNotifications", -1));
	}

	[Fact]
	public void Prime31CancelsExactlyTheIdsThePluginReturned()
	{
		TestHost.Reset();
		NotificationsAndroidPrime31 n = new NotificationsAndroidPrime31();
		// CancelAll must cancel exactly the ids the plugin handed back, emptying its scheduled
		// list.
		n.ScheduleNotification(10f, "a", "m", "i", "s");
		n.ScheduleNotification(20f, "b", "m", "i", "s");
		Assert.Equal(2, EtceteraAndroid.scheduled.Count);
		n.CancelAll();
		Assert.Empty(EtceteraAndroid.scheduled);
	}
}
