using UnityEngine;

/// <summary>
/// Base of the popups. TRN2PopUpManager opens one at a time: it scales in (stateIn), waits for the
/// player (stateIdle, the only state its buttons are live in) and scales out (stateOut); once it
/// has left, onPopUpDismissed is called and the manager shows the next one.
/// </summary>
public class TRN2PopUp : MonoBehaviour
{
	public delegate void OnPopUpDismissed();

	public class StateIn : FSM.State
	{
		TRN2PopUp owner;

		public StateIn(TRN2PopUp _owner)
		{
			owner = _owner;
		}

		public override void Enter()
		{
			owner.transform.localScale = Vector3.zero;
			Go.to(owner.transform, owner.animTime, new GoTweenConfig().scale(owner.shownScale).setEaseType(GoEaseType.BackOut)).setOnCompleteHandler(c =>
			{
				if(owner.fsm.GetCurrentState() == this)
				{
					ChangeState(owner.stateIdle);
				}
			});
		}
	}

	public class StateIdle : FSM.State
	{
		TRN2PopUp owner;

		public StateIdle(TRN2PopUp _owner)
		{
			owner = _owner;
		}

		public override void Enter()
		{
			owner.OnEnterIdleState();
		}

		public override void Exit()
		{
			owner.OnExitIdleState();
		}
	}

	public class StateOut : FSM.State
	{
		TRN2PopUp owner;

		public StateOut(TRN2PopUp _owner)
		{
			owner = _owner;
		}

		public override void Enter()
		{
			Go.to(owner.transform, owner.animTime, new GoTweenConfig().scale(Vector3.zero).setEaseType(GoEaseType.BackIn)).setOnCompleteHandler(c =>
			{
				owner.OnOutFinished();
			});
		}
	}

	/// <summary>
	/// Higher priorities are shown first; see TRN2PopUpManager.
	/// </summary>
	public int priority = 0;
	public float animTime = 0.3f;

	/// <summary>
	/// Called once the popup has left the screen.
	/// </summary>
	[HideInInspector]
	public OnPopUpDismissed onPopUpDismissed;

	protected FSM fsm;
	protected FSM.State stateIn, stateIdle, stateOut;
	Vector3 shownScale;
	bool dismissed;

	/// <summary>
	/// A popup built from its prefab, hidden until TRN2PopUpManager opens it.
	/// </summary>
	public static T FromPrefab<T>(string _path) where T : TRN2PopUp
	{
		T popUp = ((GameObject)Instantiate(Resources.Load(_path))).GetComponent<T>();
		popUp.gameObject.SetActive(false);
		return popUp;
	}

	/// <summary>
	/// Called by TRN2PopUpManager when the popup's turn comes.
	/// </summary>
	public void Open()
	{
		gameObject.SetActive(true);
		shownScale = transform.localScale;
		stateIn = new StateIn(this);
		stateIdle = new StateIdle(this);
		stateOut = new StateOut(this);
		fsm = gameObject.AddComponent<FSM>();
		fsm.ChangeState(stateIn);
	}

	/// <summary>
	/// Makes the popup leave and calls _onPopUpDismissed once it has; a popup still waiting in the
	/// queue leaves it at once. Later calls are ignored.
	/// </summary>
	public void Dismiss(OnPopUpDismissed _onPopUpDismissed)
	{
		if(dismissed || (fsm != null && fsm.GetCurrentState() == stateOut))
		{
			return;
		}
		onPopUpDismissed = _onPopUpDismissed;
		if(fsm == null)
		{
			dismissed = true;
			TRN2PopUpManager.Instance.Remove(this);
			Destroy(gameObject);
			if(onPopUpDismissed != null)
			{
				onPopUpDismissed();
			}
		}
		else
		{
			fsm.ChangeState(stateOut);
		}
	}

	public virtual void OnEnterIdleState()
	{
	}

	public virtual void OnExitIdleState()
	{
	}

	void OnOutFinished()
	{
		if(dismissed)
		{
			return;
		}
		dismissed = true;
		fsm.ChangeState(null);
		gameObject.SetActive(false);
		Destroy(gameObject);
		if(onPopUpDismissed != null)
		{
			onPopUpDismissed();
		}
		TRN2PopUpManager.Instance.OnPopUpGone(this);
	}
}
