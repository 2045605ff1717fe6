// Part of the Unity engine stand-in: GameObject (components, activation, tag, layer, find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true, m_keepOnLoad;
		Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string _name, params Type[] _components)
		{
			name = _name;
			m_transform = new Transform();
			Attach(m_transform);
			Engine.objects.Add(this);
			foreach (Type t in _components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any string is stored; Unity's tag setter throws for a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is stored; Unity's layer setter rejects values outside 0 to 31 and logs an
		/// error.
		/// </summary>
		public int layer;

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool _value)
		{
			if (m_active == _value) return;
			bool was = activeInHierarchy;
			m_active = _value;
			if (was != activeInHierarchy) Engine.Propagate(this, !was);
		}

		internal void Attach(Component _c)
		{
			_c.m_gameObject = this;
			m_components.Add(_c);
			if (_c is MonoBehaviour) { ((MonoBehaviour)_c).m_createdFrame = Time.frameCount; Engine.behaviours.Add((MonoBehaviour)_c); }
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type _type)
		{
			foreach (RequireComponent r in _type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(_type, true);
			Attach(c);
			var mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) Engine.Awaken(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type _type) { return m_components.FirstOrDefault(c => !c.m_destroyed && _type.IsInstanceOfType(c)); }
		public Component GetComponent(string _type) { return m_components.FirstOrDefault(c => !c.m_destroyed && c.GetType().Name == _type); }
		public Component[] GetComponents(Type _type) { return m_components.Where(c => !c.m_destroyed && _type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public T GetComponentInChildren<T>(bool _includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), _includeInactive); }
		public Component GetComponentInChildren(Type _type, bool _includeInactive = false) { return InChildren(_type, _includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool _includeInactive = false) { return Typed<T>(InChildren(typeof(T), _includeInactive)); }

		IEnumerable<Component> InChildren(Type _type, bool _includeInactive)
		{
			if (!_includeInactive && !activeInHierarchy) yield break;
			foreach (Component c in GetComponents(_type)) yield return c;
			foreach (Transform child in m_transform.m_children.ToArray())
				foreach (Component c in child.gameObject.InChildren(_type, _includeInactive)) yield return c;
		}

		static T[] Typed<T>(IEnumerable<Component> _list) { return _list.Cast<object>().Cast<T>().ToArray(); }

		public void SendMessage(string _methodName, object _value = null) { foreach (Component c in m_components.ToArray()) Engine.Send(c, _methodName, _value); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public static GameObject Find(string _name)
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				string p = PathOf(go.transform);
				if (_name.StartsWith("/") ? "/" + p == _name : (p == _name || p.EndsWith("/" + _name))) return go;
			}
			return null;
		}
		static string PathOf(Transform _t) { return _t.m_parent == null ? _t.name : PathOf(_t.m_parent) + "/" + _t.name; }
	}
}
