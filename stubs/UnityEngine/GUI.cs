// Part of the Unity engine stand-in: immediate-mode GUI; nothing is drawn, Button answers true once for a label pressed with GUILayout.Press, shown texts are kept.
using System.Collections.Generic;

namespace UnityEngine {
	public class GUIStyle {
		public string name = "";
	}

	public sealed class GUILayoutOption { }

	public class GUI {
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static bool enabled = true;

		static readonly List<string> presses = new List<string>();
		static GUI() {
			Engine.onReset += () => {
				presses.Clear(); matrix = Matrix4x4.identity; enabled = true;
			};
		}

		internal static void Press(string _label) { presses.Add(_label); }
		internal static bool TakePress(string _label) { return enabled && presses.Remove(_label); }

		public static void Label(Rect _position, string _text) { GUILayout.lastLabel = _text; }
		public static void Label(Rect _position, string _text, GUIStyle _style) { GUILayout.lastLabel = _text; }
	}

	public sealed class GUILayout {
		/// <summary>What the last TextArea and Label showed.</summary>
		public static string lastTextArea, lastLabel;
		static GUILayout() { Engine.onReset += () => lastTextArea = lastLabel = null; }

		/// <summary>Host: the next Button with this text returns true, once.</summary>
		public static void Press(string _label) { GUI.Press(_label); }

		public static bool Button(string _text, params GUILayoutOption[] _options) { return GUI.TakePress(_text); }
		public static void Label(string _text, params GUILayoutOption[] _options) { lastLabel = _text; }
		public static void Label(string _text, GUIStyle _style, params GUILayoutOption[] _options) { lastLabel = _text; }
		public static string TextArea(string _text, params GUILayoutOption[] _options) { return lastTextArea = _text; }

		public static Vector2 BeginScrollView(Vector2 _scrollPosition, params GUILayoutOption[] _options) { return _scrollPosition; }
		public static void EndScrollView() { }

		public static GUILayoutOption Width(float _width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float _height) { return new GUILayoutOption(); }
	}
}
