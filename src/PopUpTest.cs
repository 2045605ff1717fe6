/*
 * Tests pop-up priorities on start: it sets a minimum priority of 10, shows three priority-10
 * pop-ups one after another through their callbacks, then shows a priority-0 and a priority-15
 * pop-up.
 */
using UnityEngine;

public class PopUpTest : MonoBehaviour
{
    void Start ()
    {
        TRN2PopUpManager.Instance.SetMinPriority(10);

        CharacterPopUp.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "Hey 1", () => {
            CharacterPopUp.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "Hey 2", () =>
            {
                CharacterPopUp.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "Hey 3", () =>
                {
                    // Runs only from the third chained pop-up's callback, which lowers the minimum
                    // priority back to 0.
                    TRN2PopUpManager.Instance.SetMinPriority(0);
                }, 10);
            }, 10);
        }, 10);

        CharacterPopUp.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "Hey 4", () => { }, 0);
        CharacterPopUp.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "Hey 5", () => { }, 15);
    }
}
