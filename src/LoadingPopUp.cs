using UnityEngine;

/// <summary>
/// A message shown while the game waits; it has no buttons and leaves when Dismiss is called.
/// </summary>
public class LoadingPopUp : TRN2PopUp
{
	public BravoText text;

	/// <summary>
	/// Shows the text of a localization key (a text that is no key shows as it is).
	/// </summary>
	public void SetText(string _key)
	{
		text.SetKey(_key);
	}
}
