/*
 * Static front for interstitials: Initialize must run first to create the provider and cache one
 * ad, and each show then immediately caches the next one.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour {
	private static IAds provider;
	
	public static void Initialize() {
    provider = new AdsGenera();
    
		CacheNextDefaultInterstitial();
	}
	public static void CacheNextDefaultInterstitial() {
		provider.CacheInterstitial(provider.defaultZoneId);
	}

	public static void ShowNextDefaultInterstitial() {
		provider.ShowInterstitial(provider.defaultZoneId);
    
		CacheNextDefaultInterstitial();
	}
}
