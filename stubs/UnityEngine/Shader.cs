// Part of the Unity engine stand-in: UnityEngine.Shader; Find hands out one Shader object per name.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Shader : Object {
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static Shader() { Engine.onReset += shaders.Clear; }

		public static Shader Find(string _name) {
			Shader s;
			if(!shaders.TryGetValue(_name, out s)) {
				s = new Shader();
				s.name = _name;
				shaders[_name] = s;
			}
			return s;
		}
	}
}
