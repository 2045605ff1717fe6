/*
 * Ranks stay sorted by time, and every AddRank rewrites all row texts from the sorted list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The finishers' table, fastest first.
/// </summary>
public class RaceResults : MonoBehaviour
{
	[System.Serializable]
	public class Rank
	{
		public string name;
		public float time;
	}
	
	public List<Rank> ranks = new List<Rank>();
	public BravoText[] rows = new BravoText[0];
	
	public void AddRank(string _name, float _time)
	{
		Rank rank = new Rank();
		rank.name = _name;
		rank.time = _time;
		// The new rank goes before the first strictly slower one. With times 50 and 60, adding 60
		// finds no such rank and is appended, so equal times keep arrival order.
		int idx = ranks.FindIndex(delegate(Rank _r) { return _r.time > _time; });
		ranks.Insert(idx < 0 ? ranks.Count : idx, rank);
		
		for(int i = 0; i < rows.Length; i++)
		{
			if(rows[i] != null)
			{
				// Rows beyond the number of ranks are cleared.
				rows[i].SetText(i < ranks.Count ? (i + 1) + ". " + ranks[i].name + " " + RaceHud.FormatTime(ranks[i].time) : string.Empty);
			}
		}
	}
}
