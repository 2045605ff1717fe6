using UnityEngine;

/// <summary>
/// The content under a character's message (buttons and the like); its CharacterPopUp forwards
/// the idle state to it so its buttons are live only while the popup is idle.
/// </summary>
public class CharacterPopUpMenu : MonoBehaviour
{
	[HideInInspector]
	public CharacterPopUp characterPopUp;

	public virtual void OnEnterIdleState()
	{
	}

	public virtual void OnExitIdleState()
	{
	}
}
