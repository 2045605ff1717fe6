using System;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Holds the per-platform ad config URLs; the Chartboost and AdRally nested classes are not used by
/// any field of this component.
/// </summary>
public class AdsConfig : MonoBehaviour {
  public AdsConfigGenera generaConfig;
  
  /// <summary>
  /// Only declared here; nothing in this class reads it.
  /// </summary>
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
