// Part of the Unity engine stand-in: Resources, answering Load with what the host registered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		/// <summary>An asset is no scene object: a level load keeps it.</summary>
		public static void Register(string _path, Object _asset) { s_assets[_path] = _asset; Object.DontDestroyOnLoad(_asset); }
		public static Object Load(string _path)
		{
			Object o;
			return s_assets.TryGetValue(_path, out o) && o ? o : null;
		}

		internal static void Clear() { s_assets.Clear(); }
	}
}
