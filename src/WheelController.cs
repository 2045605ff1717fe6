using UnityEngine;

/// <summary>
/// On-screen wheel control: the car keeps accelerating and turns by steer (-1 full left, 1 full
/// right), which the wheel's touch input sets; the wheel model turns with it.
/// </summary>
public class WheelController : MonoBehaviour
{
	public Transform wheel;
	public float steer;
	public float maxSteerAngle = 45.0f;
	public float maxWheelAngle = 90.0f;
	IVehicle vehicle;
	
	void Start()
	{
		vehicle = GetComponent<IVehicle>();
	}
	
	void Update()
	{
		if(vehicle == null)
		{
			return;
		}
		steer = Mathf.Clamp(steer, -1.0f, 1.0f);
		vehicle.Steer(Quaternion.AngleAxis(steer * maxSteerAngle, transform.up) * transform.forward);
		vehicle.Accelerate(1.0f);
		if(wheel != null)
		{
			wheel.localRotation = Quaternion.Euler(0, 0, -steer * maxWheelAngle);
		}
	}
}
