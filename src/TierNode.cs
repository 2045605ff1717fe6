using UnityEngine;

/// <summary>
/// A node of the career map; only the kind of race it starts is used here.
/// </summary>
public class TierNode : MonoBehaviour
{
	public enum ItemType
	{
		Race,
		Boss,
		DailyRace
	}
}
