// Part of the Unity engine stand-in: UnityEngine.Ray (its direction is kept normalized).
namespace UnityEngine {
	public struct Ray {
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 _origin, Vector3 _direction) { m_Origin = _origin; m_Direction = _direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float _distance) { return m_Origin + m_Direction * _distance; }
		public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
	}
}
