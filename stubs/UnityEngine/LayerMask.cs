// Part of the Unity engine stand-in: UnityEngine.LayerMask with the project's fixed layer table.
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
		static readonly string[] layers = new string[32];
		static LayerMask() {
			layers[0] = "Default"; layers[1] = "TransparentFX"; layers[2] = "Ignore Raycast";
			layers[4] = "Water"; layers[5] = "UI"; layers[8] = "WheelColliders"; layers[9] = "Ghost";
		}

		/// <summary>-1 for a name the table does not hold.</summary>
		public static int NameToLayer(string _name) { return _name == null ? -1 : System.Array.IndexOf(layers, _name); }
	}
}
