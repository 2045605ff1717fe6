// Part of the Unity engine stand-in: Physics (not simulated), Rigidbody, colliders, Collision, ContactPoint, RaycastHit.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<long> s_ignoredLayers = new HashSet<long>();
		static readonly HashSet<(Collider, Collider)> s_ignoredPairs = new HashSet<(Collider, Collider)>();
		static Physics() { Engine.onReset += Reset; }
		static void Reset() { gravity = new Vector3(0f, -9.81f, 0f); s_ignoredLayers.Clear(); s_ignoredPairs.Clear(); }

		// No world is simulated, so no ray ever hits anything.
		public static bool Raycast(Vector3 _origin, Vector3 _direction, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers) { return false; }
		public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hitInfo, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers) { _hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray _ray, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers) { return false; }
		public static bool Raycast(Ray _ray, out RaycastHit _hitInfo, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers) { _hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray _ray, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 _origin, Vector3 _direction, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers) { return new RaycastHit[0]; }

		public static void IgnoreCollision(Collider _a, Collider _b, bool _ignore = true)
		{
			if (_ignore) { s_ignoredPairs.Add((_a, _b)); s_ignoredPairs.Add((_b, _a)); }
			else { s_ignoredPairs.Remove((_a, _b)); s_ignoredPairs.Remove((_b, _a)); }
		}
		public static bool GetIgnoreCollision(Collider _a, Collider _b) { return s_ignoredPairs.Contains((_a, _b)); }
		public static void IgnoreLayerCollision(int _layer1, int _layer2, bool _ignore = true)
		{
			long k = LayerKey(_layer1, _layer2);
			if (_ignore) s_ignoredLayers.Add(k); else s_ignoredLayers.Remove(k);
		}
		public static bool GetIgnoreLayerCollision(int _layer1, int _layer2) { return s_ignoredLayers.Contains(LayerKey(_layer1, _layer2)); }
		static long LayerKey(int _a, int _b) { return _a < _b ? ((long)_a << 32) | (uint)_b : ((long)_b << 32) | (uint)_a; }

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

	[System.Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider thisCollider { get; set; }
		public Collider otherCollider { get; set; }
	}

	// Built by the host when it reports a hit the physics engine would have found (OnCollisionEnter).
	public class Collision
	{
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Vector3 relativeVelocity { get; set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public class Rigidbody : Component
	{
		Vector3 m_velocity, m_angularVelocity;
		bool m_sleeping;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public Vector3 centerOfMass;
		public bool isKinematic, useGravity = true;
		public RigidbodyConstraints constraints;
		/// <summary>Host side: the forces and torques added since the host last cleared them (never integrated).</summary>
		public Vector3 accumulatedForce, accumulatedTorque;

		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; m_sleeping = false; } }
		public Vector3 angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; m_sleeping = false; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public void AddForce(Vector3 _force, ForceMode _mode = ForceMode.Force) { accumulatedForce += _force; m_sleeping = false; }
		public void AddForce(float _x, float _y, float _z, ForceMode _mode = ForceMode.Force) { AddForce(new Vector3(_x, _y, _z), _mode); }
		public void AddRelativeForce(Vector3 _force, ForceMode _mode = ForceMode.Force) { AddForce(transform.TransformDirection(_force), _mode); }
		public void AddTorque(Vector3 _torque, ForceMode _mode = ForceMode.Force) { accumulatedTorque += _torque; m_sleeping = false; }
		public void AddTorque(float _x, float _y, float _z, ForceMode _mode = ForceMode.Force) { AddTorque(new Vector3(_x, _y, _z), _mode); }
		public void AddForceAtPosition(Vector3 _force, Vector3 _position, ForceMode _mode = ForceMode.Force)
		{
			AddForce(_force, _mode);
			AddTorque(Vector3.Cross(_position - worldCenterOfMass, _force), _mode);
		}
		public void MovePosition(Vector3 _position) { transform.position = _position; }
		public void MoveRotation(Quaternion _rotation) { transform.rotation = _rotation; }
		public Vector3 GetPointVelocity(Vector3 _worldPoint) { return m_velocity + Vector3.Cross(m_angularVelocity, _worldPoint - worldCenterOfMass); }
		public void Sleep() { m_sleeping = true; m_velocity = m_angularVelocity = Vector3.zero; }
		public void WakeUp() { m_sleeping = false; }
		public bool IsSleeping() { return m_sleeping; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 _position) { return bounds.ClosestPoint(_position); }
		/// <summary>A ray against this collider alone; the base shape has no surface to hit.</summary>
		public bool Raycast(Ray _ray, out RaycastHit _hitInfo, float _distance)
		{
			_hitInfo = new RaycastHit();
			return enabled && gameObject.activeInHierarchy && Intersect(_ray, _distance, ref _hitInfo);
		}
		internal virtual bool Intersect(Ray _ray, float _distance, ref RaycastHit _hit) { return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public override Bounds bounds { get { return Physics.WorldBounds(transform, center, size); } }

		// Slab test in the box's local space; the ray parameter is the same in both spaces, as the map is affine.
		internal override bool Intersect(Ray _ray, float _distance, ref RaycastHit _hit)
		{
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(_ray.origin), d = t.InverseTransformPoint(_ray.origin + _ray.direction) - o;
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1; float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
				if (t2 < tMax) tMax = t2;
			}
			if (axis < 0 || tMin > tMax || tMin < 0f || tMin > _distance) return false;
			Vector3 n = Vector3.zero, scale = t.lossyScale;
			n[axis] = sign / (scale[axis] == 0f ? 1f : scale[axis]);
			_hit.point = _ray.GetPoint(tMin);
			_hit.normal = t.TransformDirection(n).normalized;
			_hit.distance = tMin;
			_hit.collider = this;
			return true;
		}
	}
}
