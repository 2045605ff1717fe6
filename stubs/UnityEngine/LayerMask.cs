// Part of the Unity engine stand-in: UnityEngine.LayerMask with the project's fixed layer table.
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
		static readonly string[] layers = new string[32];
		static LayerMask() {
			layers[0] = "Default"; layers[1] = "TransparentFX"; layers[2] = "Ignore Raycast";
			layers[4] = "Water"; layers[5] = "UI"; layers[8] = "WheelColliders"; layers[9] = "Ghost";
		}

		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask _mask) { return _mask.m_Mask; }
		public static implicit operator LayerMask(int _mask) { LayerMask m = new LayerMask(); m.m_Mask = _mask; return m; }

		/// <summary>-1 for a name the table does not hold.</summary>
		public static int NameToLayer(string _name) { return _name == null ? -1 : System.Array.IndexOf(layers, _name); }
		public static string LayerToName(int _layer) { return _layer >= 0 && _layer < 32 ? layers[_layer] ?? "" : ""; }
		public static int GetMask(params string[] _names) {
			int mask = 0;
			foreach(string n in _names) {
				int l = NameToLayer(n);
				if(l != -1) mask |= 1 << l;
			}
			return mask;
		}
	}
}
