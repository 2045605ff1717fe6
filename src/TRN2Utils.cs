using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Helpers shared by the screens: the common popups, delayed calls, HUD slide flows, camera
/// framing, loading a stage, and the car and multiplayer helpers of the race.
/// </summary>
public static class TRN2Utils
{
	public const string loadingPopUpPath = "PopUps/LoadingPopUp";
	public const string miniLoadingPopUpPath = "PopUps/MiniLoadingPopUp";
	public const string okCancelPopUpPath = "PopUps/OkCancelPopUp";

	//------------------------------------------------------------------------/
	// Popups
	//------------------------------------------------------------------------/
	public static LoadingPopUp ShowLoadingPopUp(string _text)
	{
		return ShowLoading(loadingPopUpPath, _text);
	}

	/// <summary>
	/// A small loading notice for waits the player need not notice much (saving).
	/// </summary>
	public static LoadingPopUp ShowMiniLoadingPopUp(string _text)
	{
		return ShowLoading(miniLoadingPopUpPath, _text);
	}

	static LoadingPopUp ShowLoading(string _path, string _text)
	{
		LoadingPopUp popUp = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(_path))).GetComponent<LoadingPopUp>();
		popUp.gameObject.SetActive(false);
		popUp.SetText(_text);
		TRN2PopUpManager.Instance.Show(popUp);
		return popUp;
	}

	/// <summary>
	/// The mechanic tells a message (a key or a plain text such as a server error) with an OK
	/// button.
	/// </summary>
	public static CharacterPopUp ShowInfoPopUp(string _text, TRN2PopUp.OnPopUpDismissed _onPopUpDismissed)
	{
		return CharacterPopUp.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, _text, _onPopUpDismissed);
	}

	public static OkCancelPopUp ShowOkCancelPopUp(string _text, TRN2PopUp.OnPopUpDismissed _onOk, TRN2PopUp.OnPopUpDismissed _onCancel)
	{
		OkCancelPopUp popUp = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(okCancelPopUpPath))).GetComponent<OkCancelPopUp>();
		popUp.gameObject.SetActive(false);
		popUp.Set(_text, _onOk, _onCancel);
		TRN2PopUpManager.Instance.Show(popUp);
		return popUp;
	}

	/// <summary>
	/// Tells the player he lacks a currency: 0 coins (money), 1 diamonds (money2).
	/// </summary>
	public static CharacterPopUp ShowCoinsPopUp(int _currency)
	{
		return ShowInfoPopUp(_currency == 0 ? "NOT_ENOUGH_COINS" : "NOT_ENOUGH_DIAMONDS", () => {});
	}

	//------------------------------------------------------------------------/
	// Delayed calls
	//------------------------------------------------------------------------/
	public static Coroutine DoAfterSeconds(MonoBehaviour _behaviour, float _seconds, Action _action)
	{
		return _behaviour.StartCoroutine(AfterSeconds(_seconds, _action));
	}

	static IEnumerator AfterSeconds(float _seconds, Action _action)
	{
		yield return new WaitForSeconds(_seconds);
		_action();
	}

	public static Coroutine DoOnNextFrame(MonoBehaviour _behaviour, Action _action)
	{
		return _behaviour.StartCoroutine(OnNextFrame(_action));
	}

	static IEnumerator OnNextFrame(Action _action)
	{
		yield return null;
		_action();
	}

	//------------------------------------------------------------------------/
	// HUD and camera
	//------------------------------------------------------------------------/
	/// <summary>
	/// Builds the flows that slide a HUD's items in and out as its HUDGuide says, and leaves the
	/// items hidden until the in flow plays.
	/// </summary>
	public static void CreateHUDGuideAnims(HUDGuide _guide, out GoTweenFlow _animIn, out GoTweenFlow _animOut)
	{
		_animIn = new GoTweenFlow();
		_animOut = new GoTweenFlow();
		Transform[] items = _guide.GetItems();
		for(int i = 0; i < items.Length; i++)
		{
			Vector3 shown = items[i].localPosition;
			Vector3 hidden = shown + _guide.hiddenOffset;
			items[i].localPosition = hidden;
			_animIn.insert(i * _guide.gap, new GoTween(items[i], _guide.duration, new GoTweenConfig().localPosition(shown).setEaseType(GoEaseType.QuintOut)));
			_animOut.insert(i * _guide.gap, new GoTween(items[i], _guide.duration, new GoTweenConfig().localPosition(hidden).setEaseType(GoEaseType.QuintIn)));
		}
	}

	/// <summary>
	/// The position for _cam, keeping its rotation, that shows _objPos at _distance from the
	/// camera on the viewport point _viewportPos (0..1 on x and y).
	/// </summary>
	public static Vector3 GetCameraPosToFitObj(Camera _cam, Vector3 _viewportPos, Vector3 _objPos, float _distance)
	{
		float tanHalf = Mathf.Tan(_cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		Vector3 dir = new Vector3((_viewportPos.x * 2f - 1f) * tanHalf * _cam.aspect, (_viewportPos.y * 2f - 1f) * tanHalf, 1f);
		return _objPos - _cam.transform.rotation * dir.normalized * _distance;
	}

	/// <summary>
	/// Sets the race config for a stage (its circuit, laps and career race) and loads its scene.
	/// </summary>
	public static void LoadCircuit(int _stageIdx)
	{
		StagesDef.Stage stage = Blackboard.Instance.stagesDef.stages[_stageIdx];
		Blackboard.RaceConfig config = Blackboard.Instance.raceConfig;
		config.circuitIdx = stage.circuitIdx;
		config.nLaps = stage.nLaps;
		config.careerSettings.tier = stage.tier;
		config.careerSettings.raceIdx = stage.raceIdx;
		config.careerSettings.tierItem = TierNode.ItemType.Race;
		config.careerSettings.ignoreCareerSettings = false;
		SceneLoader.LoadScene(Blackboard.trackPaths[stage.scene], false);
	}

	//------------------------------------------------------------------------/
	// Maths and components
	//------------------------------------------------------------------------/
	public static Vector3 NullY(Vector3 _v)
	{
		return new Vector3(_v.x, 0f, _v.z);
	}

	/// <summary>
	/// The horizontal perpendicular on the right of a direction.
	/// </summary>
	public static Vector3 Perp(Vector3 _v)
	{
		return new Vector3(_v.z, 0f, -_v.x);
	}

	public static void DisableComponent<T>(GameObject _go) where T : Behaviour
	{
		T component = _go.GetComponent<T>();
		if(component != null)
		{
			component.enabled = false;
		}
	}

	//------------------------------------------------------------------------/
	// Race cars (issues 11 and 12)
	//------------------------------------------------------------------------/
	public static GameObject CreateCar(Blackboard.ScenarioType _scenarioType, int _body, int _wheels, int _color)
	{
		throw new NotImplementedException("TRN2Utils.CreateCar belongs to the race issue");
	}

	public static GameObject CreateCar(Blackboard.ScenarioType _scenarioType, Dictionary<string, int> _carData, bool _cpu)
	{
		throw new NotImplementedException("TRN2Utils.CreateCar belongs to the race issue");
	}

	public static GameObject CreateSavedCar(Blackboard.ScenarioType _scenarioType)
	{
		throw new NotImplementedException("TRN2Utils.CreateSavedCar belongs to the race issue");
	}

	public static void SetupCar(IVehicle _vehicle, Blackboard.ScenarioType _scenarioType, float _speed, float _accel, float _stiffness)
	{
		throw new NotImplementedException("TRN2Utils.SetupCar belongs to the race issue");
	}

	/// <summary>
	/// The stats of the player's saved car of a scenario.
	/// </summary>
	public static Blackboard.RaceConfig.CPUSettings GetCarSpecs(Blackboard.ScenarioType _scenarioType)
	{
		return GetCarSpecs(_scenarioType, Blackboard.Instance.saveGame.selectedPart.GetParts(_scenarioType));
	}

	/// <summary>
	/// The stats (0..10 levels) of a car's speed, acceleration and handling parts.
	/// </summary>
	public static Blackboard.RaceConfig.CPUSettings GetCarSpecs(Blackboard.ScenarioType _scenarioType, Dictionary<string, int> _parts)
	{
		Blackboard.RaceConfig.CPUSettings specs = new Blackboard.RaceConfig.CPUSettings();
		int level;
		if(_parts.TryGetValue("speed", out level)) specs.speed = level;
		if(_parts.TryGetValue("acceleration", out level)) specs.accel = level;
		if(_parts.TryGetValue("handling", out level)) specs.stiffness = level;
		return specs;
	}

	public static string GetGhostPath()
	{
		throw new NotImplementedException("TRN2Utils.GetGhostPath belongs to the time trial issue");
	}

	//------------------------------------------------------------------------/
	// Async multiplayer (issue 10)
	//------------------------------------------------------------------------/
	/// <summary>
	/// The index (0 or 1) of the logged user in the current match.
	/// </summary>
	public static int GetAssynchPlayerIdx()
	{
		return GetAssynchPlayerIdx(Blackboard.Instance.assynchMatchInfo.match);
	}

	public static int GetAssynchPlayerIdx(Match _match)
	{
		User me = Blackboard.Instance.assynchMatchInfo.user;
		User user1 = _match.player1.user;
		return me != null && user1 != null && !string.IsNullOrEmpty(me.objectId) && user1.objectId == me.objectId ? 1 : 0;
	}

	public static int GetAssynchOpponentIdx()
	{
		return 1 - GetAssynchPlayerIdx();
	}

	public static void LoadNextAssynchMultiplayerScene()
	{
		throw new NotImplementedException("TRN2Utils.LoadNextAssynchMultiplayerScene belongs to the multiplayer issue");
	}

	public static IEnumerator LoadImage(string _url, GameObject _image)
	{
		throw new NotImplementedException("TRN2Utils.LoadImage belongs to the multiplayer issue");
	}
}
