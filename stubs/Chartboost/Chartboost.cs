// Stand-in for the Chartboost SDK (interstitials per location): caches and shows per zone, keeping what it did.
using System.Collections.Generic;
using UnityEngine;

public static class Chartboost
{
	public const string DefaultLocation = "Default";
	public static string appId, appSignature;
	public static bool initialized;
	public static readonly HashSet<string> cached = new HashSet<string>();
	public static readonly List<string> shown = new List<string>();

	static Chartboost() { Engine.onReset += () => { appId = appSignature = null; initialized = false; cached.Clear(); shown.Clear(); }; }

	static string Zone(string _location) { return string.IsNullOrEmpty(_location) ? DefaultLocation : _location; }

	// Keeps the Android pair: this is the Android build.
	public static void init(string _androidAppId, string _androidAppSignature, string _iosAppId, string _iosAppSignature, bool _shouldRequestInterstitialsInFirstSession)
	{
		appId = _androidAppId;
		appSignature = _androidAppSignature;
		initialized = true;
	}

	public static void cacheInterstitial(string _location) { cached.Add(Zone(_location)); }
	public static bool hasCachedInterstitial(string _location) { return cached.Contains(Zone(_location)); }

	// Shows only a cached interstitial, which is then used up.
	public static void showInterstitial(string _location)
	{
		if (cached.Remove(Zone(_location))) shown.Add(Zone(_location));
	}
}
