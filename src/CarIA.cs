using UnityEngine;

/// <summary>
/// Follows the racing lines toward the next point. The easy and the hard circuit share their
/// indices; hardPathWeight blends between them and accelerationMultiplier scales the throttle
/// (both set by CarHandicap). Progress is tracked even while controEnabled is false, so the
/// driving help and TrackHelper can read it.
/// </summary>
public class CarIA : MonoBehaviour
{
	public Circuit easyCircuit;
	public Circuit hardCircuit;
	/// <summary>
	/// Fraction of the current segment after which the point after next becomes the target.
	/// </summary>
	public float nextPointDist = 0.5f;
	public bool controEnabled = true;
	public float accelerationMultiplier = 1.0f;
	public float hardPathWeight = 1.0f;
	/// <summary>
	/// Off the throttle when the target lies more than this many degrees away.
	/// </summary>
	public float maxAngleToAccelerate = 70.0f;
	
	public int currentIdx;
	public float percent;
	bool located;
	IVehicle vehicle;
	
	public int TargetPoint
	{
		get { return currentIdx + (percent > nextPointDist ? 2 : 1); }
	}
	
	void Start()
	{
		vehicle = GetComponent<IVehicle>();
		if(!located)
		{
			Reset();
		}
	}
	
	/// <summary>
	/// Finds the segment of the hard circuit the car is on, starting from the nearest point.
	/// </summary>
	public void Reset()
	{
		if(hardCircuit == null)
		{
			return;
		}
		currentIdx = hardCircuit.ClosestPointIdx(transform.position);
		percent = 0;
		located = true;
		Track();
	}
	
	void Track()
	{
		Circuit c = hardCircuit;
		Vector3 pos = transform.position;
		int n = c.GetNPoints();
		for(int i = 0; i < n && Vector3.Dot(pos - c.GetPoint(currentIdx + 1), c.GetNormal(currentIdx + 1)) > 0; i++)
		{
			currentIdx++;
		}
		for(int i = 0; i < n && Vector3.Dot(pos - c.GetPoint(currentIdx), c.GetNormal(currentIdx)) < 0; i++)
		{
			currentIdx--;
		}
		float length = c.GetLength(currentIdx);
		percent = length > 0 ? Mathf.Clamp01(Vector3.Dot(pos - c.GetPoint(currentIdx), c.GetDir(currentIdx)) / length) : 0;
	}
	
	public Vector3 GetTargetPosition()
	{
		Circuit easy = easyCircuit != null ? easyCircuit : hardCircuit;
		return Vector3.Lerp(easy.GetPoint(TargetPoint), hardCircuit.GetPoint(TargetPoint), hardPathWeight);
	}
	
	/// <summary>
	/// Horizontal unit direction from the car to its target point.
	/// </summary>
	public Vector3 GetBestDir()
	{
		if(hardCircuit == null)
		{
			return transform.forward;
		}
		Vector3 dir = TRN2Utils.NullY(GetTargetPosition() - transform.position);
		return dir == Vector3.zero ? transform.forward : dir.normalized;
	}
	
	void Update()
	{
		if(hardCircuit == null)
		{
			return;
		}
		if(!located)
		{
			Reset();
		}
		Track();
		
		if(controEnabled && vehicle != null)
		{
			Vector3 dir = GetBestDir();
			vehicle.Steer(dir);
			Rigidbody body = rigidbody;
			bool moving = body != null && !body.isKinematic && body.velocity.magnitude > 5.0f;
			if(moving && Vector3.Angle(TRN2Utils.NullY(transform.forward), dir) > maxAngleToAccelerate)
			{
				vehicle.Stop();
			}
			else
			{
				vehicle.Accelerate(accelerationMultiplier);
			}
		}
	}
}
