using UnityEngine;

/// <summary>
/// The HUD while watching the results of an online match: only a skip button.
/// </summary>
public class RaceHudWatchResults : MonoBehaviour
{
	public BoundingBoxButton SkipButton;
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
