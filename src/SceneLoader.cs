using UnityEngine;

/// <summary>
/// Loads a scene by name, optionally behind the loading popup, and reports when it is loaded. The save game is
/// written first and the time scale a pause left is set back, as both outlive the load.
/// </summary>
public static class SceneLoader
{
	public delegate void OnSceneLoaded();

	public static void LoadScene(string _sceneName, bool _showLoadingPopUp, OnSceneLoaded _onSceneLoaded = null)
	{
		if(_showLoadingPopUp)
		{
			TRN2Utils.ShowLoadingPopUp("LOADING");
		}
		Blackboard.Instance.Save();
		Time.timeScale = 1f;
		Application.LoadLevel(_sceneName);
		if(_onSceneLoaded != null)
		{
			_onSceneLoaded();
		}
	}
}
