// Part of the Unity engine stand-in: Transform (hierarchy; world = parent world * local TRS).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal Transform() { }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Here this is the plain component-wise product of the local scales, with parent rotations
		/// ignored; Unity derives it from the world matrix, so under a rotated parent with
		/// non-uniform scale the two differ.
		/// </summary>
		public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 _p)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, _p);
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 _p)
		{
			Vector3 p = Quaternion.Inverse(localRotation) * ((m_parent == null ? _p : m_parent.InverseTransformPoint(_p)) - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}
		static float Div(float _a, float _b) { return _b == 0f ? 0f : _a / _b; }
		public Vector3 TransformDirection(Vector3 _d) { return rotation * _d; }
		public Vector3 InverseTransformDirection(Vector3 _d) { return Quaternion.Inverse(rotation) * _d; }

		public void Rotate(Vector3 _axis, float _angle, Space _relativeTo = Space.Self) { Rotate(Quaternion.AngleAxis(_angle, _axis), _relativeTo); }
		void Rotate(Quaternion _q, Space _relativeTo)
		{
			if (_relativeTo == Space.Self) localRotation = localRotation * _q;
			else rotation = _q * rotation;
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform _parent, bool _worldPositionStays)
		{
			if (_parent == m_parent) return;
			for (Transform t = _parent; t != null; t = t.m_parent) if (t == this) return;
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = _parent;
			if (_parent != null) _parent.m_children.Add(this);
			if (_worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (was != gameObject.activeInHierarchy) Engine.Propagate(gameObject, !was);
		}
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int _index) { return m_children[_index]; }
		/// <summary>
		/// This walks a copy of the child list, so children added or removed during the loop do not
		/// change it; Unity's enumerator reads the live children by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public Transform Find(string _name)
		{
			Transform t = this;
			foreach (string part in _name.Split('/'))
			{
				t = t.m_children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string _name) { return Find(_name); }
	}
}
