// Part of the Unity engine stand-in: UnityEngine.Input as plain state the host sets (mouse, axes).
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Input {
		public static Vector3 mousePosition;

		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<int, int[]> buttons = new Dictionary<int, int[]>();
		static Input() {
			Engine.onReset += () => {
				axes.Clear(); buttons.Clear();
				mousePosition = Vector3.zero;
			};
		}

		/// <summary>Host: sets an axis ("Horizontal", "Vertical", ...) until set again.</summary>
		public static void SetAxis(string _name, float _value) { axes[_name] = _value; }
		public static float GetAxis(string _name) { float v; return axes.TryGetValue(_name, out v) ? v : 0f; }

		/// <summary>Host: presses or releases a mouse button; Down answers true during the next frame.</summary>
		public static void SetMouseButton(int _button, bool _pressed) { Set(_button, _pressed); }
		public static bool GetMouseButton(int _button) { return State(_button)[0] == 1; }
		public static bool GetMouseButtonDown(int _button) { return State(_button)[1] == Time.frameCount; }

		// [held, frame of press, frame of release]
		static int[] State(int _id) {
			int[] s;
			if(!buttons.TryGetValue(_id, out s)) buttons[_id] = s = new int[] { 0, -1, -1 };
			return s;
		}
		static void Set(int _id, bool _pressed) {
			int[] s = State(_id);
			if(_pressed == (s[0] == 1)) return;
			s[0] = _pressed ? 1 : 0;
			s[_pressed ? 1 : 2] = Time.frameCount + 1;
		}
	}
}
