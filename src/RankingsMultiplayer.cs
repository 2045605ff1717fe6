using UnityEngine;

/// <summary>
/// The score of an online match after a race.
/// </summary>
public class RankingsMultiplayer : MonoBehaviour
{
	public Match match;
	public int score0;
	public int score1;
	public BravoText scoreText;
	
	public void Set(Match _match)
	{
		match = _match;
		score0 = _match.player0.score;
		score1 = _match.player1.score;
		gameObject.SetActive(true);
		if(scoreText != null)
		{
			scoreText.SetText(score0 + " - " + score1);
		}
	}
}
