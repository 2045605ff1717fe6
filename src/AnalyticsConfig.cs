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
	
	/// <summary>
	/// The FuseAPI prefab in its plainest form when the scene gives none; as an asset it outlives level loads.
	/// </summary>
	void Awake()
	{
		if(FuseApiPrefab == null)
		{
			FuseApiPrefab = new GameObject("FuseAPI", typeof(FuseAPI));
			FuseApiPrefab.SetActive(false);
			DontDestroyOnLoad(FuseApiPrefab);
		}
	}
}
