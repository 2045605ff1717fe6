// Part of the Unity engine stand-in: immediate-mode GUI; nothing is drawn, Button answers true once for a label pressed with GUILayout.Press, shown texts are kept.
using System.Collections.Generic;

namespace UnityEngine {
	public class GUIStyle {
		public string name = "";
	}

	public class GUIContent {
		public string text;
		public string tooltip = "";
		public GUIContent() { text = ""; }
		public GUIContent(string _text) { text = _text; }
	}

	public sealed class GUILayoutOption {
		public readonly string kind;
		public readonly float value;
		internal GUILayoutOption(string _kind, float _value) { kind = _kind; value = _value; }
	}

	public class GUI {
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static bool enabled = true;
		public static int depth;

		static readonly List<string> presses = new List<string>();
		static GUI() {
			Engine.onReset += () => {
				presses.Clear(); matrix = Matrix4x4.identity; color = Color.white; enabled = true;
			};
		}

		internal static void Press(string _label) { presses.Add(_label); }
		internal static bool TakePress(string _label) { return enabled && presses.Remove(_label); }

		public static bool Button(Rect _position, string _text) { return TakePress(_text); }
		public static bool Button(Rect _position, string _text, GUIStyle _style) { return TakePress(_text); }
		public static void Label(Rect _position, string _text) { GUILayout.lastLabel = _text; }
		public static void Label(Rect _position, string _text, GUIStyle _style) { GUILayout.lastLabel = _text; }
		public static string TextArea(Rect _position, string _text) { return GUILayout.lastTextArea = _text; }
		public static void Box(Rect _position, string _text) { }
	}

	public sealed class GUILayout {
		/// <summary>What the last TextArea and Label showed.</summary>
		public static string lastTextArea, lastLabel;
		static GUILayout() { Engine.onReset += () => lastTextArea = lastLabel = null; }

		/// <summary>Host: the next Button with this text (GUI or GUILayout) returns true, once.</summary>
		public static void Press(string _label) { GUI.Press(_label); }

		public static bool Button(string _text, params GUILayoutOption[] _options) { return GUI.TakePress(_text); }
		public static bool Button(string _text, GUIStyle _style, params GUILayoutOption[] _options) { return GUI.TakePress(_text); }
		public static bool Button(GUIContent _content, params GUILayoutOption[] _options) { return GUI.TakePress(_content.text); }
		public static void Label(string _text, params GUILayoutOption[] _options) { lastLabel = _text; }
		public static void Label(string _text, GUIStyle _style, params GUILayoutOption[] _options) { lastLabel = _text; }
		public static string TextArea(string _text, params GUILayoutOption[] _options) { return lastTextArea = _text; }
		public static string TextArea(string _text, GUIStyle _style, params GUILayoutOption[] _options) { return lastTextArea = _text; }
		public static string TextField(string _text, params GUILayoutOption[] _options) { return _text; }
		public static void Box(string _text, params GUILayoutOption[] _options) { }
		public static void Space(float _pixels) { }
		public static void FlexibleSpace() { }

		public static Vector2 BeginScrollView(Vector2 _scrollPosition, params GUILayoutOption[] _options) { return _scrollPosition; }
		public static void EndScrollView() { }
		public static void BeginHorizontal(params GUILayoutOption[] _options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] _options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect _screenRect) { }
		public static void EndArea() { }

		public static GUILayoutOption Width(float _width) { return new GUILayoutOption("Width", _width); }
		public static GUILayoutOption Height(float _height) { return new GUILayoutOption("Height", _height); }
		public static GUILayoutOption MinWidth(float _width) { return new GUILayoutOption("MinWidth", _width); }
		public static GUILayoutOption MinHeight(float _height) { return new GUILayoutOption("MinHeight", _height); }
		public static GUILayoutOption ExpandWidth(bool _expand) { return new GUILayoutOption("ExpandWidth", _expand ? 1f : 0f); }
		public static GUILayoutOption ExpandHeight(bool _expand) { return new GUILayoutOption("ExpandHeight", _expand ? 1f : 0f); }
	}
}
