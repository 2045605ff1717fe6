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
		public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 _p)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, _p);
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}
		public Vector3 TransformPoint(float _x, float _y, float _z) { return TransformPoint(new Vector3(_x, _y, _z)); }
		public Vector3 InverseTransformPoint(Vector3 _p)
		{
			Vector3 p = Quaternion.Inverse(localRotation) * ((m_parent == null ? _p : m_parent.InverseTransformPoint(_p)) - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}
		public Vector3 InverseTransformPoint(float _x, float _y, float _z) { return InverseTransformPoint(new Vector3(_x, _y, _z)); }
		static float Div(float _a, float _b) { return _b == 0f ? 0f : _a / _b; }
		public Vector3 TransformDirection(Vector3 _d) { return rotation * _d; }
		public Vector3 TransformDirection(float _x, float _y, float _z) { return TransformDirection(new Vector3(_x, _y, _z)); }
		public Vector3 InverseTransformDirection(Vector3 _d) { return Quaternion.Inverse(rotation) * _d; }
		public Vector3 InverseTransformDirection(float _x, float _y, float _z) { return InverseTransformDirection(new Vector3(_x, _y, _z)); }

		public void Translate(Vector3 _t, Space _relativeTo = Space.Self) { position += _relativeTo == Space.Self ? TransformDirection(_t) : _t; }
		public void Translate(float _x, float _y, float _z, Space _relativeTo = Space.Self) { Translate(new Vector3(_x, _y, _z), _relativeTo); }
		public void Translate(Vector3 _t, Transform _relativeTo) { position += _relativeTo != null ? _relativeTo.TransformDirection(_t) : _t; }
		public void Rotate(Vector3 _eulers, Space _relativeTo = Space.Self) { Rotate(Quaternion.Euler(_eulers), _relativeTo); }
		public void Rotate(float _x, float _y, float _z, Space _relativeTo = Space.Self) { Rotate(new Vector3(_x, _y, _z), _relativeTo); }
		public void Rotate(Vector3 _axis, float _angle, Space _relativeTo = Space.Self) { Rotate(Quaternion.AngleAxis(_angle, _axis), _relativeTo); }
		void Rotate(Quaternion _q, Space _relativeTo)
		{
			if (_relativeTo == Space.Self) localRotation = localRotation * _q;
			else rotation = _q * rotation;
		}
		public void RotateAround(Vector3 _point, Vector3 _axis, float _angle)
		{
			Quaternion q = Quaternion.AngleAxis(_angle, _axis);
			position = _point + q * (position - _point);
			rotation = q * rotation;
		}
		public void LookAt(Transform _target) { LookAt(_target.position, Vector3.up); }
		public void LookAt(Transform _target, Vector3 _worldUp) { LookAt(_target.position, _worldUp); }
		public void LookAt(Vector3 _worldPosition) { LookAt(_worldPosition, Vector3.up); }
		public void LookAt(Vector3 _worldPosition, Vector3 _worldUp)
		{
			Vector3 d = _worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, _worldUp);
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform _parent) { SetParent(_parent, true); }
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
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int _index) { return m_children[_index]; }
		public bool IsChildOf(Transform _parent) { for (Transform t = this; t != null; t = t.m_parent) if (t == _parent) return true; return false; }
		public void DetachChildren() { foreach (Transform c in m_children.ToArray()) c.parent = null; }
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
