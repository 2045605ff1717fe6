// Part of the Unity engine stand-in: Physics (not simulated; Raycast answers from collider bounds), Rigidbody, colliders, Collision, ContactPoint, RaycastHit.

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		// Nearest hit on the world bounds of the enabled colliders of active objects in the mask's layers. As in Unity, a
		// collider the ray starts inside is not hit, nor is a wheel collider.
		public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hitInfo, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers)
		{
			_hitInfo = new RaycastHit();
			Vector3 d = _direction.normalized;
			float[] o = { _origin.x, _origin.y, _origin.z }, v = { d.x, d.y, d.z };
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!c.enabled || c is WheelCollider || (_layerMask & 1 << c.gameObject.layer) == 0) continue;
				Vector3 min = c.bounds.min, max = c.bounds.max;
				float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
				float near = float.NegativeInfinity, far = Mathf.Infinity;
				int axis = 0;
				for (int i = 0; i < 3; i++)
				{
					if (v[i] == 0f) { if (o[i] < lo[i] || o[i] > hi[i]) far = -1f; continue; }
					float t1 = (lo[i] - o[i]) / v[i], t2 = (hi[i] - o[i]) / v[i];
					if (Mathf.Min(t1, t2) > near) { near = Mathf.Min(t1, t2); axis = i; }
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (near <= 0f || near > far || near > _distance || _hitInfo.collider != null && near >= _hitInfo.distance) continue;
				float[] n = new float[3];
				n[axis] = -Mathf.Sign(v[axis]);
				_hitInfo = new RaycastHit { point = _origin + d * near, normal = new Vector3(n[0], n[1], n[2]), distance = near, collider = c };
			}
			return _hitInfo.collider != null;
		}
		public static bool Raycast(Ray _ray, out RaycastHit _hitInfo, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers) { return Raycast(_ray.origin, _ray.direction, out _hitInfo, _distance, _layerMask); }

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
