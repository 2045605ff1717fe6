/*
 * Ad provider that only writes a debug log line for each cache or show request and ignores the
 * zone id.
 */
using UnityEngine;

public class AdsFake : IAds {
	public override void CacheInterstitial(string zoneId) {
		Debug.Log("[AdsFake] Cache interstitial");
	}

	public override void ShowInterstitial(string zoneId) {
		Debug.Log("[AdsFake] Show interstitial");
	}	
}
