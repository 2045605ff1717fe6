/*
 * The panel is filled through StartMessageEndAnimation, which stores the message, target and both
 * money amounts in public fields and then updates the texts. The integer overload turns a place
 * into an ordinal string with GetOrdinal and passes it to the string overload.
 */
using UnityEngine;

/// <summary>
/// The end of race panel: the message or finishing place, the money won, the results and the
/// main menu, retry and next buttons.
/// </summary>
public class RaceRankings : MonoBehaviour
{
	public RaceResults raceResults;
	public RankingsMultiplayer rankingsMultiplayer;
	public BoundingBoxButton buttonMainMenu;
	public BoundingBoxButton buttonRetry;
	public BoundingBoxButton buttonNext;
	public BravoText messageText;
	public BravoText moneyText;
	public BravoText money2Text;
	
	public string message = string.Empty;
	public int money;
	public int money2;
	public Transform endTarget;
	
	public void SetButtons(bool _mainMenu, bool _retry, bool _next)
	{
		buttonMainMenu.gameObject.SetActive(_mainMenu);
		buttonRetry.gameObject.SetActive(_retry);
		buttonNext.gameObject.SetActive(_next);
	}
	
	/// <summary>
	/// Shows the finishing place (1 is first) as "1st", "2nd", ...
	/// </summary>
	public void StartMessageEndAnimation(int _position, Transform _target, int _money, int _money2, bool _showResults, bool _showMessage)
	{
		StartMessageEndAnimation(GetOrdinal(_position), _target, _money, _money2, _showResults, _showMessage);
	}
	
	public void StartMessageEndAnimation(string _message, Transform _target, int _money, int _money2, bool _showResults, bool _showMessage)
	{
		message = _message;
		endTarget = _target;
		money = _money;
		money2 = _money2;
		gameObject.SetActive(true);
		raceResults.gameObject.SetActive(_showResults);
		if(messageText != null)
		{
			messageText.gameObject.SetActive(_showMessage);
			// A message counts as a localization key when upper-casing leaves it unchanged and
			// lower-casing changes it. For example, "YOU_WIN" is looked up, while "1st" is shown
			// as it is because upper-casing gives "1ST".
			bool isKey = _message.ToUpperInvariant() == _message && _message.ToLowerInvariant() != _message;
			messageText.SetText(isKey ? LocalizationManager.getInstance().GetText(_message) : _message);
		}
		if(moneyText != null)
		{
			moneyText.SetText(_money.ToString());
		}
		if(money2Text != null)
		{
			money2Text.SetText(_money2.ToString());
		}
	}
	
	public static string GetOrdinal(int _position)
	{
		// Places ending in 11, 12 or 13 take "th" whatever their last digit. For example, 112
		// gives "112th", while 21 gives "21st" and 102 gives "102nd".
		int tens = _position % 100;
		if(tens >= 11 && tens <= 13)
		{
			return _position + "th";
		}
		switch(_position % 10)
		{
			case 1: return _position + "st";
			case 2: return _position + "nd";
			case 3: return _position + "rd";
			default: return _position + "th";
		}
	}
}
