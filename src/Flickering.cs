/*
 * Blinks every renderer under a target for a set time, then leaves them shown. Set first re-shows
 * the previous target's renderers; Update counts down and toggles.
 */
using UnityEngine;

/// <summary>
/// Blinks an object's renderers, toggling them every period for a while, then shows them again.
/// </summary>
public class Flickering : MonoBehaviour
{
	Renderer[] renderers;
	float timeLeft, period, phase;
	bool visible;

	public void Set(GameObject _target, float _duration, float _period)
	{
		Show(true);
		renderers = _target.GetComponentsInChildren<Renderer>();
		timeLeft = _duration;
		period = _period;
		phase = 0f;
		visible = true;
	}

	void Update()
	{
		if(renderers == null)
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		if(timeLeft <= 0f)
		{
			Show(true);
			// Clearing the array stops Update and makes Show do nothing until the next Set.
			renderers = null;
			return;
		}
		phase += Time.deltaTime;
		if(phase >= period)
		{
			// Keeps the overshoot: period 0.1, phase 0.13 leaves 0.03.
			phase -= period;
			visible = !visible;
			Show(visible);
		}
	}

	void Show(bool _visible)
	{
		if(renderers == null)
		{
			return;
		}
		foreach(Renderer r in renderers)
		{
			if(r != null)
			{
				r.enabled = _visible;
			}
		}
	}
}
