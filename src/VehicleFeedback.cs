using UnityEngine;

/// <summary>
/// Coins the player earns while racing: for each overtake, for each drift held long enough and
/// for each second at near top speed (nitro).
/// </summary>
public class VehicleFeedback : MonoBehaviour
{
	public int overtakeCoins;
	public int driftCoins;
	public int nitroCoins;
	
	public int coinsPerOvertake = 10;
	public int coinsPerDrift = 5;
	public int coinsPerNitroSecond = 2;
	public float driftAngle = 15.0f;
	public float driftMinSpeed = 5.0f;
	public float driftMinTime = 1.0f;
	public float nitroSpeedRatio = 0.9f;
	
	public float driftTime;
	public float nitroTime;
	LapCounter lapCounter;
	
	public void Set(LapCounter _lapCounter)
	{
		if(lapCounter != null)
		{
			lapCounter.onPositionChanged -= OnPositionChanged;
		}
		lapCounter = _lapCounter;
		lapCounter.onPositionChanged += OnPositionChanged;
	}
	
	void OnDestroy()
	{
		if(lapCounter != null)
		{
			lapCounter.onPositionChanged -= OnPositionChanged;
		}
	}
	
	/// <summary>
	/// Raised before the target's position is updated, so it still holds the old one.
	/// </summary>
	void OnPositionChanged(LapCounter.TargetData _target, int _position)
	{
		if(enabled && _target.target == transform && _position < _target.position)
		{
			overtakeCoins += coinsPerOvertake * (_target.position - _position);
		}
	}
	
	void Update()
	{
		Rigidbody body = rigidbody;
		if(body == null || body.isKinematic)
		{
			return;
		}
		Vector3 velocity = TRN2Utils.NullY(body.velocity);
		float speed = velocity.magnitude;
		
		if(speed > driftMinSpeed && Vector3.Angle(TRN2Utils.NullY(transform.forward), velocity) > driftAngle)
		{
			driftTime += Time.deltaTime;
		}
		else
		{
			if(driftTime >= driftMinTime)
			{
				driftCoins += coinsPerDrift;
			}
			driftTime = 0;
		}
		
		SimpleCar car = GetComponent<SimpleCar>();
		if(car != null && car.topSpeed > 0 && speed >= car.topSpeed * nitroSpeedRatio)
		{
			nitroTime += Time.deltaTime;
			while(nitroTime >= 1.0f)
			{
				nitroTime -= 1.0f;
				nitroCoins += coinsPerNitroSecond;
			}
		}
	}
}
