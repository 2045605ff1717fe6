using UnityEngine;

/// <summary>
/// Fades a full-screen curtain: FadeIn covers the screen (alpha 0 to 1), FadeOut uncovers it.
/// onFadeFinish is raised with the fade's type when it ends.
/// </summary>
public class Fader : MonoBehaviour
{
	public enum FadeType
	{
		FadeIn,
		FadeOut
	}

	public delegate void OnFadeFinish(FadeType _type);
	public event OnFadeFinish onFadeFinish;

	public Renderer curtain;
	public float alpha = 0f;

	FadeType type;
	float duration, time;
	bool fading = false;

	public void Fade(FadeType _type, float _duration)
	{
		type = _type;
		duration = _duration;
		time = 0f;
		fading = true;
		SetAlpha(_type == FadeType.FadeIn ? 0f : 1f);
	}

	void Update()
	{
		if(!fading)
		{
			return;
		}
		time += Time.deltaTime;
		float f = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
		SetAlpha(type == FadeType.FadeIn ? f : 1f - f);
		if(f >= 1f)
		{
			fading = false;
			if(onFadeFinish != null)
			{
				onFadeFinish(type);
			}
		}
	}

	void SetAlpha(float _alpha)
	{
		alpha = _alpha;
		if(curtain != null)
		{
			Color c = curtain.material.color;
			c.a = _alpha;
			curtain.material.color = c;
			curtain.enabled = _alpha > 0f;
		}
	}
}
