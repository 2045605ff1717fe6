using UnityEngine;
using System;

/// <summary>
/// A finite state machine: one current state, Execute every frame, ChangeState runs the old
/// state's Exit and then the new state's Enter.
/// </summary>
public class FSM : MonoBehaviour
{
	[Serializable]
	public class State
	{
		[NonSerialized]
		public FSM fsm;

		public virtual void Enter()
		{
		}

		public virtual void Execute()
		{
		}

		public virtual void Exit()
		{
		}

		/// <summary>
		/// Changes the state of the machine this state was entered through.
		/// </summary>
		public void ChangeState(State _state)
		{
			fsm.ChangeState(_state);
		}
	}

	State currentState;

	public void ChangeState(State _state)
	{
		if(currentState != null)
		{
			currentState.Exit();
		}
		currentState = _state;
		if(_state != null)
		{
			_state.fsm = this;
			_state.Enter();
		}
	}

	public State GetCurrentState()
	{
		return currentState;
	}

	void Update()
	{
		if(currentState != null)
		{
			currentState.Execute();
		}
	}
}
