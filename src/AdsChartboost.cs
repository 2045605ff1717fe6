/*
 * Implements IAds over Chartboost. It initialises the SDK with per-platform app ids and signatures
 * from AdsConfig, and shows an interstitial only once it has been cached.
 */
using UnityEngine;

public class AdsChartboost : IAds
{
  public AdsChartboost()
  {
    AdsConfig adsConfig = Blackboard.Instance.GetComponent<AdsConfig>();
    defaultZoneId = adsConfig.chartboostConfig.adZoneNameDefault;

    Chartboost.init(
      adsConfig.chartboostConfig.androidAppId,
      adsConfig.chartboostConfig.androidAppSignature,
      adsConfig.chartboostConfig.iosAppId,
      adsConfig.chartboostConfig.iosAppSignature,
      false
      );
  }

  public override void ShowInterstitial(string zoneId)
  {
    // An uncached zone is cached instead of shown, so the first call displays nothing and a later
    // call for the same zone can show it.
    if (Chartboost.hasCachedInterstitial(zoneId))
    {
      Chartboost.showInterstitial(zoneId);
    }
    else
    {
      CacheInterstitial(zoneId);
    }
  }

  public override void CacheInterstitial(string zoneId)
  {    
    Chartboost.cacheInterstitial(zoneId);
  }
}
