/*
 * Checks pop-up ordering and callbacks, the tutorial-skip flow and a scroll list's spring-back.
 * Each case begins with TestHost.Reset. Tap presses and releases a button, then runs sixty frames
 * so a pop-up's exit has finished before the next check.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PopUpTests
{
	internal static void Tap(BoundingBoxButton _b)
	{
		InputManager.TouchDown(_b, Vector3.zero);
		InputManager.TouchUp(_b, Vector3.zero);
		Engine.Frames(60);
	}

	[Fact]
	public void PopUpTestShowsByPriorityThenArrivalAndHoldsLowOnesUntilTheMinimumDrops()
	{
		TestHost.Reset();
		// PopUpTest queues its own "Hey" pop-ups once it runs; the expected order shows the
		// higher-priority ones first and equal priorities in arrival order.
		new GameObject("test").AddComponent<PopUpTest>();
		Engine.Frame();
		// Queued after PopUpTest's pop-ups, "A" and "B" are expected last.
		TRN2Utils.ShowInfoPopUp("A", () => {});
		TRN2Utils.ShowInfoPopUp("B", () => {});
		List<string> seen = new List<string>();
		// Seven pop-ups are expected, so the eighth pass finds none and breaks; a queue that never
		// empties ends the loop anyway and fails the list comparison.
		for(int i = 0; i < 8; i++)
		{
			Engine.Frames(60);
			CharacterPopUp p = TRN2PopUpManager.Instance.Current as CharacterPopUp;
			if(p == null) break;
			seen.Add(p.text.text);
			Tap(((CharacterPopUpMenuOK)p.menu).okButton);
		}
		Assert.Equal(new[] { "Hey 1", "Hey 5", "Hey 2", "Hey 3", "Hey 4", "A", "B" }, seen);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void OkCancelCallsOnlyTheChosenCallbackOnceItHasLeft()
	{
		foreach(bool ok in new[] { true, false })
		{
			TestHost.Reset();
			string called = "";
			OkCancelPopUp p = TRN2Utils.ShowOkCancelPopUp("SKIP_TUTORIALS_SURE", () => called += "ok", () => called += "cancel");
			Engine.Frames(60);
			Assert.Equal("Skip all the tutorials?", p.text.text);
			BoundingBoxButton b = ok ? p.okButton : p.cancelButton;
			InputManager.TouchDown(b, Vector3.zero);
			InputManager.TouchUp(b, Vector3.zero);
			// Five frames in, neither callback has run, because a callback fires only after the
			// pop-up has left, which the next sixty frames allow.
			Engine.Frames(5);
			Assert.Equal("", called);
			Engine.Frames(60);
			Assert.Equal(ok ? "ok" : "cancel", called);
			// p == null uses Unity's destroyed-object equality, so it holds once the pop-up's
			// object has been destroyed.
			Assert.True(p == null && TRN2PopUpManager.Instance.Current == null);
		}
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TutorialSkipAsksThenSavesTutorialsDoneAndLoadsMainMenu()
	{
		TestHost.Reset();
		Blackboard board = TestHost.NewBlackboard();
		board.saveGame.tutorialInfo.mainTutorialState = SaveGame.TutorialInfo.MaintutorialState.InitialTutorial;
		TutorialPopUp t = ((GameObject)Object.Instantiate(Resources.Load("PopUps/TutorialPopUp"))).GetComponent<TutorialPopUp>();
		t.gameObject.SetActive(true);
		Engine.Frame();
		Tap(t.skipTutotialsButton);
		OkCancelPopUp ask = (OkCancelPopUp)TRN2PopUpManager.Instance.Current;
		// No level has been loaded yet, so asking alone does not leave the scene; only the OK tap
		// loads main_menu.
		Assert.Equal("", Application.loadedLevelName);
		Tap(ask.okButton);
		Assert.Equal("main_menu", Application.loadedLevelName);
		// Rereading from disk shows the skip was saved, along with both features it enables.
		board.Load();
		Assert.Equal(SaveGame.TutorialInfo.MaintutorialState.Done, board.saveGame.tutorialInfo.mainTutorialState);
		Assert.True(board.saveGame.multiplayerEnabled && board.saveGame.dailyRacesEnabled);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ScrollListSpringsBackToTheTopAfterADragPastIt()
	{
		TestHost.Reset();
		GameObject go = new GameObject("list");
		ScrollList list = go.AddComponent<ScrollList>();
		list.bottom = new GameObject("bottom").transform;
		list.bottom.position = Vector3.down * 3f;
		for(int i = 0; i < 5; i++)
		{
			GameObject item = new GameObject("item");
			item.AddComponent<BoxCollider>();
			list.AddItem(item.transform);
		}
		// The first child is the pivot the list creates to hold its items, and its y shows the
		// scroll offset.
		Transform pivot = go.transform.GetChild(0);
		Engine.Frame();
		InputManager.TouchDown(list, Vector3.zero);
		InputManager.TouchMoved(list, Vector3.down);
		InputManager.TouchMoved(list, Vector3.down * 2f);
		Engine.Frames(10);
		// Dragged two units down, the content follows the finger past the top.
		Assert.True(pivot.position.y < -1.9f);
		InputManager.TouchUp(list, Vector3.down * 2f);
		// After release, 120 frames bring it back to within 0.01 of the top.
		Engine.Frames(120);
		Assert.True(Mathf.Abs(pivot.position.y) < 0.01f);
		Assert.Empty(Engine.exceptions);
	}
}
