using UnityEngine;

/// <summary>
/// The pause menu (also the options screen): resume, retry and exit, and the three toggles that
/// change the save game's control type, wheel position and wheel size. It slides in and out with
/// the HUDGuide on its object, even while time is stopped; onPauseAnimFinished is raised once it
/// has slid out and hidden itself.
/// </summary>
[RequireComponent(typeof(HUDGuide))]
public class PauseMenu : MonoBehaviour
{
	public delegate void OnPauseAnimFinished();
	public event OnPauseAnimFinished onPauseAnimFinished;

	public BoundingBoxButton resumeButton;
	public BoundingBoxButton retryButton;
	public BoundingBoxButton exitButton;
	public ToggleBoundingboxButton toggleControlButton;
	public ToggleBoundingboxButton toggleWheelPosition;
	public ToggleBoundingboxButton toggleWheelSize;

	GoTweenFlow animIn, animOut;

	public void PlayPauseAnimIn()
	{
		if(animIn == null)
		{
			Init();
		}
		SaveGame.GameConfig config = Blackboard.Instance.saveGame.gameConfig;
		toggleControlButton.SetState((int)config.controlType);
		toggleWheelPosition.SetState((int)config.wheelPosition);
		toggleWheelSize.SetState((int)config.wheelSize);
		gameObject.SetActive(true);
		animIn.restart(true);
	}

	public void PlayPauseAnimOut()
	{
		if(animIn == null)
		{
			Init();
		}
		animOut.restart(true);
	}

	void Init()
	{
		TRN2Utils.CreateHUDGuideAnims(GetComponent<HUDGuide>(), out animIn, out animOut);
		animIn.updateType = GoUpdateType.TimeScaleIndependentUpdate;
		animOut.updateType = GoUpdateType.TimeScaleIndependentUpdate;
		animOut.setOnCompleteHandler(c =>
		{
			gameObject.SetActive(false);
			if(onPauseAnimFinished != null)
			{
				onPauseAnimFinished();
			}
		});
		toggleControlButton.onChanged += OnControlTypeChanged;
		toggleWheelPosition.onChanged += OnWheelPositionChanged;
		toggleWheelSize.onChanged += OnWheelSizeChanged;
	}

	void OnControlTypeChanged(ToggleBoundingboxButton _button, int _idx, GameObject _id)
	{
		Blackboard.Instance.saveGame.gameConfig.controlType = (SaveGame.GameConfig.ControlType)_idx;
	}

	void OnWheelPositionChanged(ToggleBoundingboxButton _button, int _idx, GameObject _id)
	{
		Blackboard.Instance.saveGame.gameConfig.wheelPosition = (SaveGame.GameConfig.WheelPosition)_idx;
	}

	void OnWheelSizeChanged(ToggleBoundingboxButton _button, int _idx, GameObject _id)
	{
		Blackboard.Instance.saveGame.gameConfig.wheelSize = (SaveGame.GameConfig.WheelSize)_idx;
	}
}
