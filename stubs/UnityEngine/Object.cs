// Part of the Unity engine stand-in: UnityEngine.Object (names, ids, Unity's == null, Destroy, Instantiate, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		string m_name = "";
		internal bool m_destroyed, m_pendingDestroy;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string _name) { m_name = _name; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object _other) { return (_other == null || _other is Object) && Same(this, _other as Object); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Same(Object _a, Object _b)
		{
			bool an = (object)_a == null, bn = (object)_b == null;
			if (an && bn) return true;
			if (bn) return _a.m_destroyed;
			if (an) return _b.m_destroyed;
			return ReferenceEquals(_a, _b);
		}
		public static bool operator ==(Object _a, Object _b) { return Same(_a, _b); }
		public static bool operator !=(Object _a, Object _b) { return !Same(_a, _b); }
		public static implicit operator bool(Object _o) { return !Same(_o, null); }

		public static void Destroy(Object _obj) { Destroy(_obj, 0f); }
		public static void Destroy(Object _obj, float _t)
		{
			if (!_obj || _obj.m_pendingDestroy) return;
			_obj.m_pendingDestroy = true;
			Engine.destroyQueue.Add(new KeyValuePair<Object, double>(_obj, Time.s_time + _t));
		}
		public static void DontDestroyOnLoad(Object _target)
		{
			GameObject go = _target is Component ? ((Component)_target).gameObject : _target as GameObject;
			if (go) go.m_keepOnLoad = true;
		}

		public static Object Instantiate(Object _original) { return Clone(_original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation) { return Clone(_original, true, _position, _rotation); }
		public static T Instantiate<T>(T _original) where T : Object { return (T)Clone(_original, false, Vector3.zero, Quaternion.identity); }

		public static Object FindObjectOfType(Type _type) { return FindObjectsOfType(_type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type _type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (_type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components)
					if (!c.m_destroyed && _type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] arr = typeof(Object).IsAssignableFrom(_type) ? (Object[])Array.CreateInstance(_type, found.Count) : new Object[found.Count];
			found.CopyTo(arr);
			return arr;
		}

		// Instantiate: clones the hierarchy, re-pointing inner references; an inactive root (a prefab view) gives an active clone.
		static Object Clone(Object _original, bool _placed, Vector3 _pos, Quaternion _rot)
		{
			if ((object)_original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject srcGo = _original as GameObject ?? (_original is Component ? ((Component)_original).gameObject : null);
			if (srcGo == null)
			{
				// A shallow member-wise copy, so reference fields are shared with the original;
				// Unity copies an asset's serialized data instead.
				var copy = (Object)_original.MemberwiseClone();
				copy.m_id = ++s_nextId; copy.m_destroyed = copy.m_pendingDestroy = false;
				copy.name = _original.name + "(Clone)";
				return copy;
			}
			GameObject root = CloneTree(srcGo, null, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			root.name = srcGo.name + "(Clone)";
			Transform t = root.transform, st = srcGo.transform;
			t.localPosition = _placed ? _pos : st.position;
			t.localRotation = _placed ? _rot : st.rotation;
			// An inactive root with no parent still yields an active clone here; Unity's
			// Instantiate keeps the original's active state, so an inactive object gives an
			// inactive clone.
			if (srcGo.activeSelf || st.parent == null) root.SetActive(true);
			return (Object)map[_original];
		}

		static GameObject CloneTree(GameObject _src, Transform _parent, Dictionary<object, object> _map)
		{
			var go = new GameObject(_src.name);
			go.m_active = false;
			go.tag = _src.tag;
			go.layer = _src.layer;
			_map[_src] = go;
			_map[_src.transform] = go.transform;
			Transform t = go.transform, st = _src.transform;
			if (_parent != null) { t.m_parent = _parent; _parent.m_children.Add(t); }
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (Component c in _src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour) ((Behaviour)copy).m_enabled = ((Behaviour)c).m_enabled;
				go.Attach(copy);
				_map[c] = copy;
			}
			foreach (Transform child in st.m_children.ToArray()) CloneTree(child.gameObject, t, _map);
			if (_parent != null) go.m_active = _src.m_active;
			return go;
		}

		static bool IsCore(Type _t) { return _t == typeof(Object) || _t == typeof(Component) || _t == typeof(Behaviour) || _t == typeof(MonoBehaviour) || _t == typeof(object); }

		static void CopyFields(object _src, object _dst, Dictionary<object, object> _map)
		{
			// Copies every instance field, private or public, of any type but delegates; Unity
			// copies only the fields its serializer handles (public or marked SerializeField, of
			// serializable types) and leaves the rest at their initial values.
			for (Type t = _src.GetType(); t != null && !IsCore(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(_dst, CopyValue(f.GetValue(_src), _map));
		}

		static object CopyValue(object _v, Dictionary<object, object> _map)
		{
			if (_v == null) return null;
			object done;
			if (_v is Object) return _map.TryGetValue(_v, out done) ? done : _v;
			Type t = _v.GetType();
			if (t.IsValueType || _v is string || _v is Delegate) return _v;
			if (_map.TryGetValue(_v, out done)) return done;
			if (_v is Array)
			{
				var a = (Array)_v; var na = (Array)a.Clone();
				_map[_v] = na;
				Type et = t.GetElementType();
				if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return na;
				var idx = new int[a.Rank];
				for (int n = 0; n < a.Length; n++)
				{
					for (int r = a.Rank - 1, k = n; r >= 0; r--) { idx[r] = k % a.GetLength(r); k /= a.GetLength(r); }
					na.SetValue(CopyValue(a.GetValue(idx), _map), idx);
				}
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				_map[_v] = nl;
				foreach (object e in (IList)_v) nl.Add(CopyValue(e, _map));
				return nl;
			}
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && !t.FullName.StartsWith("System."))
			{
				object o = RuntimeHelpers.GetUninitializedObject(t);
				_map[_v] = o;
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(o, CopyValue(f.GetValue(_v), _map));
				return o;
			}
			return _v;
		}
	}
}
