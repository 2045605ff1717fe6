using UnityEngine;

/// <summary>
/// On-screen wheel control: the car keeps accelerating and turns by steer (-1 full left, 1 full
/// right), which the wheel's touch control sets.
/// </summary>
public class WheelController : MonoBehaviour
{
	public Transform wheel;
	public float steer;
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
		Touch touch = wheel != null ? wheel.GetComponent<Touch>() : null;
		if(touch != null)
		{
			steer = touch.steer;
		}
		steer = Mathf.Clamp(steer, -1.0f, 1.0f);
		vehicle.Steer(Quaternion.AngleAxis(steer * maxSteerAngle, transform.up) * transform.forward);
		vehicle.Accelerate(1.0f);
	}
	
	/// <summary>
	/// The wheel's touch control: it turns as far round its centre as the finger is dragged,
	/// clockwise to the right, full lock at maxWheelAngle; let go, it comes back straight.
	/// </summary>
	public class Touch : UIControl
	{
		public float steer;
		public float maxWheelAngle = 90.0f;
		Vector3 from;
		float fromSteer;
		
		public override void OnTouchDown(InputManager.TouchCollision _collisionInfo)
		{
			from = _collisionInfo.touchInfo.collPoint - transform.position;
			fromSteer = steer;
		}
		
		public override void OnTouchMoved(InputManager.TouchCollision _collisionInfo)
		{
			Turn(fromSteer - BravoMaths.GetSignedAngle(transform.forward, from, _collisionInfo.touchInfo.collPoint - transform.position) / maxWheelAngle);
		}
		
		public override void OnTouchUp(InputManager.TouchCollision _collisionInfo)
		{
			Turn(0);
		}
		
		public override void OnTouchCancelled()
		{
			Turn(0);
		}
		
		void Turn(float _steer)
		{
			steer = Mathf.Clamp(_steer, -1.0f, 1.0f);
			transform.localRotation = Quaternion.Euler(0, 0, -steer * maxWheelAngle);
		}
	}
}
