// Part of the Unity engine stand-in: Physics (not simulated), Rigidbody, colliders, Collision, ContactPoint, RaycastHit.

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		// No world is simulated, so no ray ever hits anything.
		public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hitInfo, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers) { _hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray _ray, out RaycastHit _hitInfo, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers) { _hitInfo = new RaycastHit(); return false; }

		// World-space box around a local box (center, size) of a transform, rotation and scale included.
		internal static Bounds WorldBounds(Transform _t, Vector3 _center, Vector3 _size)
		{
			Vector3 e = _size * 0.5f;
			var b = new Bounds(_t.TransformPoint(_center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(_t.TransformPoint(_center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
	}

	// Built by the host when it reports a hit the physics engine would have found (OnCollisionEnter).
	public class Collision
	{
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 relativeVelocity { get; set; }
	}

	public class Rigidbody : Component
	{
		Vector3 m_velocity, m_angularVelocity;
		public float mass = 1f;
		public Vector3 centerOfMass;
		public bool isKinematic;
		/// <summary>Host side: the forces and torques added since the host last cleared them (never integrated).</summary>
		public Vector3 accumulatedForce, accumulatedTorque;

		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
		public Vector3 angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; } }

		public void AddForce(Vector3 _force, ForceMode _mode = ForceMode.Force) { accumulatedForce += _force; }
		public void AddTorque(Vector3 _torque, ForceMode _mode = ForceMode.Force) { accumulatedTorque += _torque; }
		public void MoveRotation(Quaternion _rotation) { transform.rotation = _rotation; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public override Bounds bounds { get { return Physics.WorldBounds(transform, center, size); } }
	}
}
