// Part of the Unity engine stand-in: WheelCollider (keeps what it is given; the host sets rpm, isGrounded and the ground hit), WheelHit, WheelFrictionCurve, JointSpring.
namespace UnityEngine
{
	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct JointSpring
	{
		public float spring, damper, targetPosition;
	}

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point, normal, forwardDir, sidewaysDir;
		public float force, forwardSlip, sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 1f;
		public float motorTorque, brakeTorque, steerAngle;
		public JointSpring suspensionSpring = new JointSpring { spring = 5500f, damper = 1000f, targetPosition = 0f };
		public WheelFrictionCurve forwardFriction = DefaultFriction(), sidewaysFriction = DefaultFriction();
		/// <summary>Host side: the wheel's turning speed, whether it touches ground, and what it touches.</summary>
		public float rpm;
		public bool isGrounded;
		public WheelHit groundHit;

		static WheelFrictionCurve DefaultFriction()
		{
			return new WheelFrictionCurve { extremumSlip = 1f, extremumValue = 20000f, asymptoteSlip = 2f, asymptoteValue = 10000f, stiffness = 1f };
		}
		public override Bounds bounds { get { return Physics.WorldBounds(transform, center, Vector3.one * radius * 2f); } }
		public bool GetGroundHit(out WheelHit _hit)
		{
			_hit = isGrounded ? groundHit : new WheelHit();
			return isGrounded;
		}
	}
}
