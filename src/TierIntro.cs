/*
 * Plays an unlock sequence on the career map for one tier, driven as a chain of callbacks. Begin
 * disables every InputManager under the menu; for tier above 0 it first shows an unlock popup and
 * the previous tier. ShowNextTier then switches to the new tier and hides its nodes by scaling
 * them to zero. The bosses pop in in a fixed order (F1, dirt, water), each followed by its intro
 * popup, and then the race nodes unless only bosses are shown. Finish restores input, runs the
 * callback and destroys this object.
 */
using UnityEngine;
using System;

public class TierIntro : MonoBehaviour {

	private MenuState2 menuState;
	private int tier;
	private TierNode tierNode;
	private InputManager[] inputManagers;
	private bool showOnlyBosses;
	private Action onAnimCompleted;

	public void Begin(MenuState2 _menu, int _tier, bool _showOnlyBosses = false, Action _onAnimCompleted = null) {
		menuState = _menu;
		tier = _tier;
		showOnlyBosses = _showOnlyBosses;
		onAnimCompleted = _onAnimCompleted;
		// These exact managers are kept so Finish re-enables the same ones it disabled here.
		inputManagers = menuState.transform.GetComponentsInChildren<InputManager>();
		foreach (InputManager _input in inputManagers) {
			_input.enabled = false;
		}
		// Tier 0 skips the unlock popup, the unlock flag and the view of a previous tier.
		if (_tier == 0) {
			ShowNextTier ();
		} else {			
			// The popup shows the one-based tier: for tier 2, "%" becomes "3".
			CharacterPopUp.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, LocalizationManager.getInstance().GetText("MESSAGE_TIER_UNLOCKED").Replace("%", "" + (tier + 1)), delegate ()
			{
				Blackboard.Instance.saveGame.careerProgression.GetTierProgression(tier).locked = false;
				AchievementsManager.ReportProgress("Tier " + tier + " Champion", 100, delegate()
				{
				}, delegate(string _error)
				{
				});
				ShowCurrentTier ();
			});
		}
	}
	public void ShowCurrentTier() {
		// Shows the previous tier for one second before ShowNextTier moves the map to this tier.
		menuState.stateCareer.currentTier = tier - 1;
		menuState.fsm.ChangeState (menuState.stateCareer);
		TRN2Utils.DoAfterSeconds (this, 1f, ShowNextTier);
	}

	public void ShowNextTier() {
		menuState.stateCareer.currentTier = tier;
		menuState.fsm.ChangeState (menuState.stateCareer);
		TRN2Utils.DoOnNextFrame (this, () => {
			tierNode = menuState.stateCareer.careerMap.tierNodes[tier];
			foreach (Transform child in tierNode.transform) {
				// Zero scale hides a node so that ShowNode's tween to Vector3.one pops it in; with
				// showOnlyBosses set, only the three boss nodes are hidden.
				if (!showOnlyBosses || child == tierNode.F1Boss.transform || child == tierNode.OffroadBoss.transform || child == tierNode.BoatBoss.transform) {
					child.localScale = Vector3.zero;
				}
			}
			ShowF1Boss();
		});
	}

	void ShowNode(Transform _node, Action _onComplete) {
		// Inactive nodes get no sound or tween and call back at once, so the chain still reaches
		// Finish.
		if (_node.gameObject.activeInHierarchy) {
			SoundManager.Instance.Play2DSound(menuState.stateCareer.careerMap.unlockedCharacter);
			Go.to(_node, 0.5f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.BounceOut).onComplete((_t) => {
				_onComplete();
			}));
		} else {
			_onComplete();
		}
	}

	void ShowBoss(Blackboard.ScenarioType _category, Action _onComplete) {
		Transform _bossNode = null;
		switch (_category) {
		case Blackboard.ScenarioType.F1: 
			_bossNode = tierNode.F1Boss.transform;
			break;
		case Blackboard.ScenarioType.DIRT:
			_bossNode = tierNode.OffroadBoss.transform;
			break;
		case Blackboard.ScenarioType.WATER:
			_bossNode = tierNode.BoatBoss.transform;
			break;
		}
		ShowNode(_bossNode, delegate() {
			CharacterPopUp.ShowCharacterPopUpBossIntro(_category, tier, delegate() {
				_onComplete();
			});
		});
	}

	public void ShowF1Boss() {
		ShowBoss(Blackboard.ScenarioType.F1, ShowOffroadBoss);
	}

	public void ShowOffroadBoss() {
		ShowBoss(Blackboard.ScenarioType.DIRT, ShowWaterBoss);
	}

	public void ShowWaterBoss() {
		ShowBoss(Blackboard.ScenarioType.WATER, delegate() {
			if (showOnlyBosses) {
				Finish ();
			} else {
				ShowTierNodes();
			}
		});
	}

	public void ShowTierNodes() {
		ShowNode(tierNode.F1Race.transform, delegate() {
			ShowNode(tierNode.OffroadRace.transform, delegate() {
				ShowNode(tierNode.BoatRace.transform, delegate() {
					ShowNode(tierNode.Multiplayer.transform, delegate() {
						ShowNode(tierNode.DailyRace.transform, delegate() {
							CharacterPopUp.ShowCharacterPopUp(CharacterPopUp.Character.Mechanic, "MESSAGE_TIER_UNLOCKED_NEW_PARTS", delegate () {
								Blackboard.Instance.Save ();
								Finish ();
							});
						});
					});
				});
			});
		});
	}

	public void Finish() {
		foreach (InputManager _input in inputManagers) {
			_input.enabled = true;
		}
		// Input is restored before the callback runs and before this object is destroyed.
		if (onAnimCompleted != null) onAnimCompleted();
		Destroy (this.gameObject);
	}
}
