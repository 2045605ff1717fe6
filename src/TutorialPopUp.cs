/*
 * Debug-only tutorial controls: one button, after confirmation, marks the main tutorial done and
 * unlocks multiplayer and daily races, and the other advances it one step; both save and reload
 * the main menu.
 */
using UnityEngine;

public class TutorialPopUp : CharacterPopUpMenuOK {

	public BoundingBoxButton nextTutotialButton;
	public BoundingBoxButton skipTutotialsButton;
	
	void Start () {
	   // In non-debug builds both buttons are hidden and never get handlers.
	   skipTutotialsButton.gameObject.SetActive(Debug.isDebugBuild);
	   nextTutotialButton.gameObject.SetActive(Debug.isDebugBuild);
	   
	   if( Debug.isDebugBuild ){
		   skipTutotialsButton.onTouch += OnSkipClicked;
	       nextTutotialButton.onTouch += OnNextClicked;	  
	   }
	}
	
	void OnSkipClicked(BoundingBoxButton _a){
	    TRN2Utils.ShowOkCancelPopUp("SKIP_TUTORIALS_SURE", 
	         ()=>{
				 Blackboard.Instance.saveGame.tutorialInfo.mainTutorialState = SaveGame.TutorialInfo.MaintutorialState.Done;
				 Blackboard.Instance.saveGame.multiplayerEnabled = true;
				 Blackboard.Instance.saveGame.dailyRacesEnabled = true;
				 Blackboard.Instance.Save ();
				 // Saving comes first so the reloaded menu reads the skipped state.
				 SceneLoader.LoadScene("main_menu", false, null);
	         },
	         ()=>{
	         }
	    );
	}
	
	void OnNextClicked(BoundingBoxButton _button){
		SaveGame.TutorialInfo info = Blackboard.Instance.saveGame.tutorialInfo;
		++info.mainTutorialState;
		Blackboard.Instance.Save ();
		SceneLoader.LoadScene("main_menu", false, null);
	}
}
