using System;
using Newtonsoft.Json;

/// <summary>
/// An online match between two players, played in turns. A turn's races keep one recorded ghost per
/// player: solvedRace is the race both players run, onGoingRace the next one, recorded by the player
/// whose turn has just ended. turn is the index of the player who acts next.
/// </summary>
[Serializable]
public class Match
{
	public enum MatchState
	{
		AwaitingTurn,
		RecordingRaceForOpponent,
		RaceAgainstOpponent,
		WatchingResults
	}
	
	public string objectId;
	public string pendingId;
	public int turn;
	public PlayerData player0 = new PlayerData();
	public PlayerData player1 = new PlayerData();
	public RaceData solvedRace = new RaceData(string.Empty, 0, null, null);
	public RaceData onGoingRace = new RaceData(string.Empty, 0, null, null);
	
	[Serializable]
	public class PlayerData
	{
		public User user = new User(null, null);
		public int score;
	}
	
	/// <summary>
	/// A race of the match: the scene and circuit it is run on and each player's ghost (base64 ghost data).
	/// </summary>
	[Serializable]
	public class RaceData
	{
		public string scenario;
		public int circuitIdx;
		public string ghost0URL;
		public string ghost1URL;
		
		public RaceData(string _scenario, int _circuitIdx, string _ghost0, string _ghost1)
		{
			scenario = _scenario;
			circuitIdx = _circuitIdx;
			ghost0URL = _ghost0;
			ghost1URL = _ghost1;
		}
		
		public string GetGhost(int _playerIdx)
		{
			return _playerIdx == 0 ? ghost0URL : ghost1URL;
		}
		
		public void SetGhost(int _playerIdx, string _ghost)
		{
			if(_playerIdx == 0)
			{
				ghost0URL = _ghost;
			}
			else
			{
				ghost1URL = _ghost;
			}
		}
		
		public bool HasGhost(int _playerIdx)
		{
			return !string.IsNullOrEmpty(GetGhost(_playerIdx));
		}
	}
	
	public PlayerData GetPlayer(int _idx)
	{
		return _idx == 0 ? player0 : player1;
	}
	
	/// <summary>
	/// What the local player does next. Not their turn: waiting. Otherwise: the opponent's ghost of the
	/// solved race without theirs is raced against; with both ghosts and the opponent's next race
	/// recorded, the results are watched; else a race is recorded for the opponent.
	/// </summary>
	[JsonIgnore]
	public MatchState RaceState
	{
		get
		{
			int me = TRN2Utils.GetAssynchPlayerIdx(this);
			int opponent = (me + 1) % 2;
			if(turn != me)
			{
				return MatchState.AwaitingTurn;
			}
			if(solvedRace.HasGhost(opponent))
			{
				if(!solvedRace.HasGhost(me))
				{
					return MatchState.RaceAgainstOpponent;
				}
				if(onGoingRace.HasGhost(opponent))
				{
					return MatchState.WatchingResults;
				}
			}
			return MatchState.RecordingRaceForOpponent;
		}
	}
	
	public string Encode()
	{
		return JsonConvert.SerializeObject(this);
	}
	
	public static Match Decode(string _json)
	{
		return JsonConvert.DeserializeObject<Match>(_json, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
	}
}
