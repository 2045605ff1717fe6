using UnityEngine;

/// <summary>
/// Counts down from duration once active; Done from then on. It hides itself goDuration seconds
/// after reaching zero.
/// </summary>
public class RaceCountdown : MonoBehaviour
{
	public float duration = 3.0f;
	public float goDuration = 1.0f;
	public float elapsed;
	public int count;
	public BravoText countText;
	int shown = -1;
	
	void Update()
	{
		elapsed += Time.deltaTime;
		count = Mathf.Max(0, Mathf.CeilToInt(duration - elapsed));
		if(count != shown)
		{
			shown = count;
			if(countText != null)
			{
				countText.SetText(count > 0 ? count.ToString() : "GO!");
			}
		}
		if(elapsed >= duration + goDuration)
		{
			gameObject.SetActive(false);
		}
	}
	
	public bool Done()
	{
		return elapsed >= duration;
	}
}
