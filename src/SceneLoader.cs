using UnityEngine;

/// <summary>
/// Loads a scene by name, optionally behind the loading popup, and reports when it is loaded.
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
		Application.LoadLevel(_sceneName);
		if(_onSceneLoaded != null)
		{
			_onSceneLoaded();
		}
	}
}
