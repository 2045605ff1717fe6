// Part of the Unity engine stand-in: UnityEngine.Input as plain state the host sets (touches, mouse, keys, axes).
using System.Collections.Generic;

namespace UnityEngine {
	public struct Touch {
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public sealed class Input {
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static bool multiTouchEnabled = true;
		/// <summary>Host setting: the touches of the current frame.</summary>
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int _index) { return touches[_index]; }

		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<int, int[]> buttons = new Dictionary<int, int[]>();
		static Input() {
			Engine.onReset += () => {
				axes.Clear(); buttons.Clear(); touches = new Touch[0];
				mousePosition = acceleration = Vector3.zero;
			};
		}

		/// <summary>Host: sets an axis ("Horizontal", "Vertical", ...) until set again.</summary>
		public static void SetAxis(string _name, float _value) { axes[_name] = _value; }
		public static float GetAxis(string _name) { float v; return axes.TryGetValue(_name, out v) ? v : 0f; }
		public static float GetAxisRaw(string _name) { return GetAxis(_name); }

		/// <summary>Host: presses or releases a mouse button; Down/Up answer true during the next frame.</summary>
		public static void SetMouseButton(int _button, bool _pressed) { Set(_button, _pressed); }
		public static bool GetMouseButton(int _button) { return State(_button)[0] == 1; }
		public static bool GetMouseButtonDown(int _button) { return State(_button)[1] == Time.frameCount; }
		public static bool GetMouseButtonUp(int _button) { return State(_button)[2] == Time.frameCount; }

		/// <summary>Host: presses or releases a key; Down/Up answer true during the next frame.</summary>
		public static void SetKey(KeyCode _key, bool _pressed) { Set(1000 + (int)_key, _pressed); }
		public static bool GetKey(KeyCode _key) { return State(1000 + (int)_key)[0] == 1; }
		public static bool GetKeyDown(KeyCode _key) { return State(1000 + (int)_key)[1] == Time.frameCount; }
		public static bool GetKeyUp(KeyCode _key) { return State(1000 + (int)_key)[2] == Time.frameCount; }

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
