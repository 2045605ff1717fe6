using UnityEngine;

/// <summary>
/// What controls (AI, wheel, finger, keyboard) drive a vehicle through.
/// </summary>
public abstract class IVehicle : MonoBehaviour
{
	/// <summary>
	/// Keeps the player's steering near the AI's best direction.
	/// </summary>
	public bool drivingHelp;
	
	/// <summary>
	/// Counted down while steering; the help is paused until it reaches zero.
	/// </summary>
	public float secondsToEnableDrivingHelp;
	
	public abstract void Steer(Vector3 _turnTo);
	public abstract void Accelerate(float _accelerationMultiplier);
	public abstract void Stop();
	
	/// <summary>
	/// Steer angle of the front wheels, in degrees.
	/// </summary>
	public virtual float GetSteerAngle()
	{
		return 0;
	}
}
