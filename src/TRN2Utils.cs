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
		LoadingPopUp popUp = TRN2PopUp.FromPrefab<LoadingPopUp>(_path);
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
		OkCancelPopUp popUp = TRN2PopUp.FromPrefab<OkCancelPopUp>(okCancelPopUpPath);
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
		config.CPUCars = Blackboard.RaceConfig.CreateCPUCars(config.nCars - 1);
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
	// Race cars and ghosts
	//------------------------------------------------------------------------/
	public const string carPath = "Cars/Car";
	static readonly Color[] carColors = { Color.red, Color.blue, Color.green, Color.yellow };

	/// <summary>
	/// A car with a chosen look (body, wheels and color choices); the stats are set with SetupCar.
	/// </summary>
	public static GameObject CreateCar(Blackboard.ScenarioType _scenarioType, int _body, int _wheels, int _color)
	{
		Dictionary<string, int> carData = new Dictionary<string, int>();
		carData["body"] = _body;
		carData["wheels"] = _wheels;
		carData["color"] = _color;
		return CreateCar(_scenarioType, carData, true);
	}

	/// <summary>
	/// A car from its parts (VehicleSpecs field names to levels or choices). Only the color has art
	/// here: it paints the body's renderers.
	/// </summary>
	public static GameObject CreateCar(Blackboard.ScenarioType _scenarioType, Dictionary<string, int> _carData, bool _cpu)
	{
		GameObject car = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(carPath));
		int color;
		if(_carData != null && _carData.TryGetValue("color", out color))
		{
			foreach(Renderer r in car.GetComponentsInChildren<Renderer>())
			{
				r.material.color = carColors[Mathf.Abs(color) % carColors.Length];
			}
		}
		return car;
	}

	public static GameObject CreateSavedCar(Blackboard.ScenarioType _scenarioType)
	{
		return CreateCar(_scenarioType, Blackboard.Instance.saveGame.selectedPart.GetParts(_scenarioType), false);
	}

	/// <summary>
	/// Tunes a car to stat levels (0..10): top speed, push and the wheels' sideways grip.
	/// </summary>
	public static void SetupCar(IVehicle _vehicle, Blackboard.ScenarioType _scenarioType, float _speed, float _accel, float _stiffness)
	{
		SimpleCar car = _vehicle as SimpleCar;
		if(car == null)
		{
			return;
		}
		car.topSpeed = 15.0f + _speed;
		car.pushForce = 60.0f + _accel * 8.0f;
		car.setFrontStiffness(0.5f + _stiffness * 0.1f);
		car.setRearStiffness(0.5f + _stiffness * 0.1f);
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

	/// <summary>
	/// The time trial ghost file of the loaded scene's circuit.
	/// </summary>
	public static string GetGhostPath()
	{
		return System.IO.Path.Combine(Application.persistentDataPath, "ghost_" + Application.loadedLevelName + "_" + Blackboard.Instance.raceConfig.circuitIdx + ".bytes");
	}

	//------------------------------------------------------------------------/
	// Async multiplayer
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

	/// <summary>
	/// Goes on with the current match: back to the multiplayer screen while the opponent plays, else the
	/// race the opponent recorded, or a random stage to record a new one.
	/// </summary>
	public static void LoadNextAssynchMultiplayerScene()
	{
		Match match = Blackboard.Instance.assynchMatchInfo.match;
		if(match.RaceState == Match.MatchState.AwaitingTurn)
		{
			MenuState.jumpToMultiplayer = true;
			SceneLoader.LoadScene("main_menu", false);
			return;
		}
		List<StagesDef.Stage> stages = Blackboard.Instance.stagesDef.stages;
		StagesDef.Stage stage = stages[UnityEngine.Random.Range(0, stages.Count)];
		Blackboard.RaceConfig config = Blackboard.Instance.raceConfig;
		string scene = Blackboard.trackPaths[stage.scene];
		config.circuitIdx = stage.circuitIdx;
		if(match.RaceState != Match.MatchState.RecordingRaceForOpponent)
		{
			scene = match.solvedRace.scenario;
			config.circuitIdx = match.solvedRace.circuitIdx;
			stage = stages.Find(s => Blackboard.trackPaths[s.scene] == scene && s.circuitIdx == config.circuitIdx) ?? stage;
		}
		config.gameMode = Blackboard.GameMode.VsAsynch;
		config.nCars = 1;
		config.nLaps = stage.nLaps;
		config.CPUCars = Blackboard.RaceConfig.CreateCPUCars(0);
		config.careerSettings = new Blackboard.RaceConfig.CareerSettings();
		SceneLoader.LoadScene(scene, false);
	}

	/// <summary>
	/// Downloads a picture onto the image's material; a failed download leaves it as it was.
	/// </summary>
	public static IEnumerator LoadImage(string _url, GameObject _image)
	{
		HTTP.Request request = new HTTP.Request("GET", _url);
		request.Send();
		while(!request.isDone)
		{
			yield return null;
		}
		if(_image != null && _image.renderer != null && request.response != null && request.response.status == 200)
		{
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(request.response.Bytes);
			_image.renderer.material.mainTexture = texture;
		}
	}
}
