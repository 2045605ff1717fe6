/*
 * Ad provider that forwards caching and showing to GAdsLibManager and ignores the zone id
 * argument.
 */
using UnityEngine;

public class AdsGenera : IAds {
	public override void CacheInterstitial(string zoneId) {
		GAdsLibManager.CacheInterstitial();
	}

	public override void ShowInterstitial(string zoneId) {
    GAdsLibManager.ShowCachedInterstitial();
	}
}
