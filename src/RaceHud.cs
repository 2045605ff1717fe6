using UnityEngine;

/// <summary>
/// The in-race HUD: pause and reset buttons and the race clock.
/// </summary>
public class RaceHud : MonoBehaviour
{
	public BoundingBoxButton pauseButton;
	public BoundingBoxButton resetButton;
	public BravoText timeText;
	public string timeString = string.Empty;
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void SetTime(float _time)
	{
		timeString = FormatTime(_time);
		if(timeText != null)
		{
			timeText.SetText(timeString);
		}
	}
	
	/// <summary>
	/// m:ss.cc, e.g. 83.456 gives 1:23.45.
	/// </summary>
	public static string FormatTime(float _time)
	{
		if(float.IsInfinity(_time) || float.IsNaN(_time))
		{
			return "--:--.--";
		}
		int hundredths = (int)(_time * 100);
		return (hundredths / 6000) + ":" + (hundredths / 100 % 60).ToString("00") + "." + (hundredths % 100).ToString("00");
	}
}
