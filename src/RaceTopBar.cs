using UnityEngine;

/// <summary>
/// The bar with the player's money, shown while paused and after the race.
/// </summary>
public class RaceTopBar : MonoBehaviour
{
	public BravoText moneyText;
	public BravoText money2Text;
	
	public void Show()
	{
		gameObject.SetActive(true);
		if(moneyText != null)
		{
			moneyText.SetText(Blackboard.Instance.saveGame.money.ToString());
		}
		if(money2Text != null)
		{
			money2Text.SetText(Blackboard.Instance.saveGame.money2.ToString());
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
