using UnityEngine;

/// <summary>
/// Analytics settings, a component on the Blackboard's GameObject.
/// </summary>
public class AnalyticsConfig : MonoBehaviour
{
	public string FuseAndroidApiKey = "fuse-android-api-key";
	public GameObject FuseApiPrefab;
	public string GameAnalyticsKey = "ga-game-key";
	public string GameAnalyticsSecret = "ga-secret-key";
}
