using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The race screen: HUDs, countdown, end panel, top bar, the chase camera, name markers and the
/// on-screen wheel. It follows one car (target) and gives that car its control.
/// </summary>
public class Display : MonoBehaviour
{
	public RaceHud hud;
	public RaceHudWatchResults hudWatchRaceResults;
	public RaceRankings rankings;
	public RaceTopBar topBar;
	public RaceCountdown countdown;
	public RaceCamera raceCamera;
	public GameObject wheel;
	public GameObject assynchMessage;
	public BravoText assynchMessageText;
	public CarMarker[] ghostMarkers = new CarMarker[2];
	public List<CarMarker> carMarkers = new List<CarMarker>();
	public float wheelSideOffset = 0.8f;
	public float wheelBigScale = 1.25f;
	
	[HideInInspector]
	public Transform target;
	[HideInInspector]
	public string assynchMessageString = string.Empty;
	
	public void SetTarget(Transform _target)
	{
		target = _target;
		if(raceCamera != null)
		{
			raceCamera.target = _target;
		}
	}
	
	/// <summary>
	/// Enables on the followed car the chosen control and disables the others.
	/// </summary>
	public void SetControl(SaveGame.GameConfig.ControlType _controlType)
	{
		Type control = _controlType == SaveGame.GameConfig.ControlType.Finger ? typeof(FingerFollow)
			: _controlType == SaveGame.GameConfig.ControlType.Keyboard ? typeof(KeyboardVehicleControl)
			: typeof(WheelController);
		
		if(wheel != null)
		{
			wheel.SetActive(control == typeof(WheelController));
		}
		if(target == null)
		{
			return;
		}
		EnableControl<WheelController>(control);
		EnableControl<FingerFollow>(control);
		EnableControl<KeyboardVehicleControl>(control);
		
		WheelController wheelController = target.GetComponent<WheelController>();
		if(wheelController != null && wheel != null)
		{
			wheelController.wheel = wheel.transform;
		}
	}
	
	void EnableControl<T>(Type _control) where T : MonoBehaviour
	{
		T component = target.GetComponent<T>();
		if(component == null)
		{
			if(typeof(T) != _control)
			{
				return;
			}
			component = target.gameObject.AddComponent<T>();
		}
		component.enabled = typeof(T) == _control;
	}
	
	/// <summary>
	/// Places the on-screen wheel on its side of the screen; the big wheel is wheelBigScale times
	/// the small one.
	/// </summary>
	public void SetWheel(SaveGame.GameConfig.WheelPosition _position, SaveGame.GameConfig.WheelSize _size)
	{
		if(wheel == null)
		{
			return;
		}
		Vector3 pos = wheel.transform.localPosition;
		pos.x = _position == SaveGame.GameConfig.WheelPosition.Left ? -wheelSideOffset : wheelSideOffset;
		wheel.transform.localPosition = pos;
		wheel.transform.localScale = Vector3.one * (_size == SaveGame.GameConfig.WheelSize.Big ? wheelBigScale : 1.0f);
	}
	
	public CarMarker CreateCarMarker(Transform _target, string _name, Color _color)
	{
		GameObject go = new GameObject("CarMarker_" + _name);
		go.transform.parent = transform;
		CarMarker marker = go.AddComponent<CarMarker>();
		marker.Set(_target, _name, _color);
		carMarkers.Add(marker);
		return marker;
	}
	
	public void ShowAssynchMultiplayerMessage(string _message)
	{
		assynchMessageString = _message;
		if(assynchMessage != null)
		{
			assynchMessage.SetActive(true);
		}
		if(assynchMessageText != null)
		{
			assynchMessageText.SetText(_message);
		}
	}
	
	public void HideAssynchMultiplayerMessage()
	{
		if(assynchMessage != null)
		{
			assynchMessage.SetActive(false);
		}
	}
}
