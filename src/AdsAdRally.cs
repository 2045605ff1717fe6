/*
 * Wraps FuseAPI ad calls behind IAds. Construction starts the shared FuseManager session with
 * no-op callbacks and reads the default zone name from AdsConfig on the Blackboard.
 */
using UnityEngine;

public class AdsAdRally : IAds
{
  public AdsAdRally()
  {
    FuseManager.Initialize(
      _onSessionStarted: () => { },
      _onSessionLoginError: (string error) => { }
    );

    AdsConfig adsConfig = Blackboard.Instance.GetComponent<AdsConfig>();
    defaultZoneId = adsConfig.adRallyConfig.adZoneNameDefault;
  }

  public override void CacheInterstitial(string zoneId)
  {
    // A null or empty zone id uses the parameterless overload instead of a named zone.
    if(!string.IsNullOrEmpty(zoneId)) {
      FuseAPI.PreLoadAd(zoneId);
    } else {
      FuseAPI.PreLoadAd();
    }
  }

  public override void ShowInterstitial(string zoneId)
  {
    if(!string.IsNullOrEmpty(zoneId)) {
      FuseAPI.ShowAd(zoneId);
    } else {
      FuseAPI.ShowAd();
    }
  }
}
