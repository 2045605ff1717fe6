using UnityEngine;

/// <summary>
/// A single OK button that dismisses the character popup and then calls the given callback.
/// </summary>
public class CharacterPopUpMenuOK : CharacterPopUpMenu
{
	public BoundingBoxButton okButton;

	TRN2PopUp.OnPopUpDismissed onOk;

	public void Set(TRN2PopUp.OnPopUpDismissed _onOk)
	{
		onOk = _onOk;
	}

	public override void OnEnterIdleState()
	{
		okButton.onTouch += OnOkClicked;
	}

	public override void OnExitIdleState()
	{
		okButton.onTouch -= OnOkClicked;
	}

	void OnOkClicked(BoundingBoxButton _button)
	{
		characterPopUp.Dismiss(onOk);
	}
}
