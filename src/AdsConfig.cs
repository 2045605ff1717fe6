/*
 * Unity component that holds ad settings for editing in the Inspector. The nested [Serializable]
 * classes group config URLs per store and device type, Chartboost app ids and signatures per
 * platform with a default zone, and an AdRally default zone.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds the per-platform ad config URLs and the Chartboost and AdRally settings.
/// </summary>
public class AdsConfig : MonoBehaviour {
  public AdsConfigGenera generaConfig;
  /// <summary>
  /// Chartboost and AdRally settings are created at declaration; generaConfig has no initializer.
  /// </summary>
  public AdsConfigChartboost chartboostConfig = new AdsConfigChartboost();
  public AdsConfigAdRally adRallyConfig = new AdsConfigAdRally();
  
  public bool forceFirstAdByAdRally = true;
  
  [Serializable]
  public class AdsConfigGenera {
    public string iosIphoneConfigURL;
    public string iosIpadConfigURL;
    public string androidConfigURL;
    public string amazonConfigURL;
  }

  [Serializable]
  public class AdsConfigChartboost {
    public string androidAppId;
    public string androidAppSignature;
    public string iosAppId;
    public string iosAppSignature;
    public string adZoneNameDefault;
  }
  
  [Serializable]
  public class AdsConfigAdRally {
    public string adZoneNameDefault;
  }
}
