// Stand-in for the GAdsLib ads plugin's GAdsLibManager: one cached interstitial at a time; showing uses it up.
using UnityEngine;

public static class GAdsLibManager
{
	public static bool hasCachedInterstitial;
	public static int cacheRequests, interstitialsShown;

	static GAdsLibManager() { Engine.onReset += () => { hasCachedInterstitial = false; cacheRequests = interstitialsShown = 0; }; }

	public static void CacheInterstitial() { cacheRequests++; hasCachedInterstitial = true; }

	// Shows nothing unless an interstitial was cached.
	public static void ShowCachedInterstitial()
	{
		if (!hasCachedInterstitial) return;
		hasCachedInterstitial = false;
		interstitialsShown++;
	}
}
