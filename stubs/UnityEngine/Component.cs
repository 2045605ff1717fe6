// Part of the Unity engine stand-in: Component and Behaviour (gameObject, transform, the Unity 4 shortcuts, enabled).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		internal override string GetName() { return m_gameObject != null ? m_gameObject.name : base.GetName(); }
		internal override void SetName(string _name) { if (m_gameObject != null) m_gameObject.name = _name; else base.SetName(_name); }
		/// <summary>
		/// Compares strings only, so any tag works here; Unity's CompareTag throws for a tag that
		/// is not defined in the project.
		/// </summary>
		public bool CompareTag(string _tag) { return m_gameObject.tag == _tag; }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(string _type) { return m_gameObject.GetComponent(_type); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool _includeInactive) { return m_gameObject.GetComponentInChildren<T>(_includeInactive); }
		public T[] GetComponentsInChildren<T>(bool _includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(_includeInactive); }
		public void SendMessage(string _methodName, object _value = null) { m_gameObject.SendMessage(_methodName, _value); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				var mb = this as MonoBehaviour;
				if (mb != null && mb.m_awoken && !m_destroyed && m_gameObject.activeInHierarchy)
					Engine.Call(mb, value ? Engine.OnEnable : Engine.OnDisable);
			}
		}
	}
}
