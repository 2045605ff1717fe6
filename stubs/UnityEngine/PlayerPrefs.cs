// Part of the Unity engine stand-in: UnityEngine.PlayerPrefs, kept in memory and cleared by Engine.Reset.
using System.Collections.Generic;

namespace UnityEngine {
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		static PlayerPrefs() { Engine.onReset += DeleteAll; }

		public static int GetInt(string _key) { return GetInt(_key, 0); }
		public static int GetInt(string _key, int _default) { object v; return prefs.TryGetValue(_key, out v) && v is int ? (int)v : _default; }
		public static float GetFloat(string _key) { return GetFloat(_key, 0f); }
		public static float GetFloat(string _key, float _default) { object v; return prefs.TryGetValue(_key, out v) && v is float ? (float)v : _default; }
		public static string GetString(string _key) { return GetString(_key, ""); }
		public static string GetString(string _key, string _default) { object v; return prefs.TryGetValue(_key, out v) && v is string ? (string)v : _default; }
		public static void SetInt(string _key, int _value) { prefs[_key] = _value; }
		public static void SetFloat(string _key, float _value) { prefs[_key] = _value; }
		public static void SetString(string _key, string _value) { prefs[_key] = _value; }
		public static bool HasKey(string _key) { return prefs.ContainsKey(_key); }
		public static void DeleteKey(string _key) { prefs.Remove(_key); }
		public static void DeleteAll() { prefs.Clear(); }
		/// <summary>
		/// Save writes nothing here, unlike Unity, which writes the preferences to disk, so values
		/// never outlive the process.
		/// </summary>
		public static void Save() { }
	}
}
