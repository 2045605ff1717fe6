using UnityEngine;

/// <summary>
/// Touch control: while the finger is down the car drives toward the ground point under it; when
/// it is lifted the car brakes.
/// </summary>
public class FingerFollow : MonoBehaviour
{
	public bool touching;
	public Vector3 fingerPoint;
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
		touching = Input.GetMouseButton(0) && Camera.main != null;
		if(touching)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The finger's point on the horizontal plane through the car.
			if(Mathf.Abs(ray.direction.y) > 1e-4f)
			{
				float t = (transform.position.y - ray.origin.y) / ray.direction.y;
				if(t > 0)
				{
					fingerPoint = ray.GetPoint(t);
				}
			}
			vehicle.Steer(TRN2Utils.NullY(fingerPoint - transform.position));
			vehicle.Accelerate(1.0f);
		}
		else
		{
			vehicle.Stop();
		}
	}
}
