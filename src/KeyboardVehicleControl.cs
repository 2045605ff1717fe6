using UnityEngine;

/// <summary>
/// Desktop control through the Horizontal and Vertical axes: up accelerates, down brakes.
/// </summary>
public class KeyboardVehicleControl : MonoBehaviour
{
	public float maxSteerAngle = 45.0f;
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
		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");
		vehicle.Steer(Quaternion.AngleAxis(h * maxSteerAngle, transform.up) * transform.forward);
		if(v < 0)
		{
			vehicle.Stop();
		}
		else
		{
			vehicle.Accelerate(v);
		}
	}
}
