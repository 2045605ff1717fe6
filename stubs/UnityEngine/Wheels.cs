// Part of the Unity engine stand-in: WheelCollider (keeps what it is given; the host sets rpm and isGrounded), WheelHit, WheelFrictionCurve.
namespace UnityEngine
{
	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct WheelHit
	{
	}

	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f;
		public float motorTorque, brakeTorque, steerAngle;
		public WheelFrictionCurve forwardFriction = DefaultFriction(), sidewaysFriction = DefaultFriction();
		/// <summary>Host side: the wheel's turning speed and whether it touches ground.</summary>
		public float rpm;
		public bool isGrounded;

		static WheelFrictionCurve DefaultFriction()
		{
			return new WheelFrictionCurve { extremumSlip = 1f, extremumValue = 20000f, asymptoteSlip = 2f, asymptoteValue = 10000f, stiffness = 1f };
		}
		public override Bounds bounds { get { return Physics.WorldBounds(transform, center, Vector3.one * radius * 2f); } }
	}
}
