using UnityEngine;

/// <summary>
/// A character saying a localized message, with a menu below it (an OK button, the fuel menu...).
/// The static Show functions build one from its prefab and queue it in TRN2PopUpManager.
/// </summary>
public class CharacterPopUp : TRN2PopUp
{
	public enum Character
	{
		Mechanic,
		Boss
	}

	public const string prefabPath = "PopUps/CharacterPopUp";
	public const string menuOKPath = "PopUps/CharacterPopUpMenuOK";
	public const string fuelMenuPath = "PopUps/FuelPopUp";

	/// <summary>
	/// One per Character, in the enum's order; only the speaking one is shown.
	/// </summary>
	public GameObject[] characters;
	public BravoText text;
	public BravoText nameText;

	[HideInInspector]
	public CharacterPopUpMenu menu;

	public override void OnEnterIdleState()
	{
		menu.OnEnterIdleState();
	}

	public override void OnExitIdleState()
	{
		menu.OnExitIdleState();
	}

	public static CharacterPopUp ShowCharacterPopUp(Character _character, string _text, OnPopUpDismissed _onPopUpDismissed, int _priority = 0)
	{
		CharacterPopUp popUp = Create(_character, _text, menuOKPath, _priority);
		((CharacterPopUpMenuOK)popUp.menu).Set(_onPopUpDismissed);
		TRN2PopUpManager.Instance.Show(popUp);
		return popUp;
	}

	/// <summary>
	/// The boss of a scenario's tier speaks; his name is the text of
	/// BOSS_NAME_TIER_&lt;tier&gt;_CATEGORY_&lt;scenario&gt;.
	/// </summary>
	public static CharacterPopUp ShowBossPopUp(Blackboard.ScenarioType _scenarioType, int _tier, string _text, OnPopUpDismissed _onPopUpDismissed)
	{
		CharacterPopUp popUp = Create(Character.Boss, _text, menuOKPath, 0);
		popUp.nameText.SetKey("BOSS_NAME_TIER_" + _tier + "_CATEGORY_" + (int)_scenarioType);
		((CharacterPopUpMenuOK)popUp.menu).Set(_onPopUpDismissed);
		TRN2PopUpManager.Instance.Show(popUp);
		return popUp;
	}

	/// <summary>
	/// The mechanic offers the refills; _onPopUpDismissed runs when the player leaves with OK or
	/// after a refill.
	/// </summary>
	public static CharacterPopUp ShowFuelPopUp(GasMeter _gasMeter, OnPopUpDismissed _onPopUpDismissed)
	{
		CharacterPopUp popUp = Create(Character.Mechanic, "MESSAGE_FUEL", fuelMenuPath, 0);
		((FuelPopUp)popUp.menu).Set(_gasMeter, _onPopUpDismissed);
		TRN2PopUpManager.Instance.Show(popUp);
		return popUp;
	}

	static CharacterPopUp Create(Character _character, string _text, string _menuPath, int _priority)
	{
		CharacterPopUp popUp = FromPrefab<CharacterPopUp>(prefabPath);
		CharacterPopUpMenu menu = ((GameObject)Instantiate(Resources.Load(_menuPath))).GetComponent<CharacterPopUpMenu>();
		menu.transform.parent = popUp.transform;
		menu.transform.localPosition = Vector3.zero;
		menu.gameObject.SetActive(true);
		menu.characterPopUp = popUp;
		popUp.menu = menu;
		popUp.priority = _priority;
		for(int i = 0; i < popUp.characters.Length; i++)
		{
			popUp.characters[i].SetActive(i == (int)_character);
		}
		popUp.nameText.gameObject.SetActive(_character == Character.Boss);
		popUp.text.SetKey(_text);
		return popUp;
	}
}
