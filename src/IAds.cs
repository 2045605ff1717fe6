/// <summary>
/// Base for ad providers: holds a default zone id and requires caching and showing interstitials by
/// zone; AdsManager passes defaultZoneId to both.
/// </summary>
public abstract class IAds {
	public string defaultZoneId;
	
	public abstract void CacheInterstitial(string zoneId);
	public abstract void ShowInterstitial(string zoneId);
}
