using UnityEngine;

/// <summary>
/// A button that cycles through its states (one child object shown per state) on each tap.
/// onChanged is raised as soon as the state changes; onTouch, like a plain button's, once the
/// press animation has finished.
/// </summary>
public class ToggleBoundingboxButton : BoundingBoxButton
{
	public delegate void ToggleHandler(ToggleBoundingboxButton _button, int _idx, GameObject _id);

	public new event ToggleHandler onTouch;
	public event ToggleHandler onChanged;

	public GameObject[] states = new GameObject[0];
	public int idx = 0;

	bool listening = false;

	public void SetState(int _idx)
	{
		idx = _idx;
		for(int i = 0; i < states.Length; i++)
		{
			states[i].SetActive(i == idx);
		}
	}

	public override void OnTouchUp(InputManager.TouchCollision _collisionInfo)
	{
		if(!listening)
		{
			base.onTouch += OnPressed;
			listening = true;
		}
		if(states.Length > 0)
		{
			SetState((idx + 1) % states.Length);
			if(onChanged != null)
			{
				onChanged(this, idx, states[idx]);
			}
		}
		base.OnTouchUp(_collisionInfo);
	}

	void OnPressed(BoundingBoxButton _button)
	{
		if(onTouch != null)
		{
			onTouch(this, idx, states.Length > 0 ? states[idx] : null);
		}
	}
}
