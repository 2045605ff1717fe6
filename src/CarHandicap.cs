using UnityEngine;

/// <summary>
/// Keeps a CPU car near a distance offset from its target racer: behind that spot it gets up to
/// maxHandicap more throttle, ahead of it down to minHandicap, and it takes the hard (best) line
/// only while it is behind the target by more than hardPathOffset.
/// </summary>
public class CarHandicap : MonoBehaviour
{
	public Blackboard.ScenarioType scenarioType;
	public LapCounter.TargetData self;
	public LapCounter.TargetData target;
	public float minHandicap;
	public float maxHandicap;
	public float handicapOffset;
	public float hardPathOffset;
	/// <summary>
	/// Eases the handicap toward its value instead of applying it at once.
	/// </summary>
	public bool smooth;
	/// <summary>
	/// Handicap per unit of distance from the wanted spot.
	/// </summary>
	public float distanceGain = 0.02f;
	public float smoothSpeed = 0.5f;
	public float handicap;
	
	public void Set(Blackboard.ScenarioType _scenarioType, LapCounter.TargetData _self, LapCounter.TargetData _target, float _minHandicap, float _maxHandicap, float _handicapOffset, float _hardPathOffset, bool _smooth)
	{
		scenarioType = _scenarioType;
		self = _self;
		target = _target;
		minHandicap = _minHandicap;
		maxHandicap = _maxHandicap;
		handicapOffset = _handicapOffset;
		hardPathOffset = _hardPathOffset;
		smooth = _smooth;
	}
	
	void Update()
	{
		if(self == null || target == null)
		{
			return;
		}
		CarIA ia = GetComponent<CarIA>();
		if(ia == null)
		{
			return;
		}
		float selfDistance = self.GetRealDistance();
		float targetDistance = target.GetRealDistance();
		float behind = targetDistance + handicapOffset - selfDistance;
		float wanted = Mathf.Clamp(behind * distanceGain, minHandicap, maxHandicap);
		handicap = smooth ? Mathf.MoveTowards(handicap, wanted, smoothSpeed * Time.deltaTime) : wanted;
		
		ia.accelerationMultiplier = 1.0f + handicap;
		ia.hardPathWeight = selfDistance < targetDistance + hardPathOffset ? 1.0f : 0.0f;
	}
}
