// Part of the Unity engine stand-in: UnityEngine.Debug (messages go to Application's log callback and the console).
using System;

namespace UnityEngine {
	public static class Debug {
		public static bool isDebugBuild = true;
		/// <summary>Host setting: also print each message on the console.</summary>
		public static bool writeToConsole = true;

		static Debug() { Engine.onReset += () => isDebugBuild = true; }

		public static void Log(object _message) { Write(_message, LogType.Log); }
		public static void Log(object _message, Object _context) { Write(_message, LogType.Log); }
		public static void LogWarning(object _message) { Write(_message, LogType.Warning); }
		public static void LogWarning(object _message, Object _context) { Write(_message, LogType.Warning); }
		public static void LogError(object _message) { Write(_message, LogType.Error); }
		public static void LogError(object _message, Object _context) { Write(_message, LogType.Error); }
		public static void LogException(Exception _exception) { Write(_exception, LogType.Exception); }
		public static void LogException(Exception _exception, Object _context) { Write(_exception, LogType.Exception); }
		public static void Break() { }

		public static void DrawLine(Vector3 _start, Vector3 _end) { }
		public static void DrawLine(Vector3 _start, Vector3 _end, Color _color) { }
		public static void DrawLine(Vector3 _start, Vector3 _end, Color _color, float _duration) { }
		public static void DrawLine(Vector3 _start, Vector3 _end, Color _color, float _duration, bool _depthTest) { }
		public static void DrawRay(Vector3 _start, Vector3 _dir) { }
		public static void DrawRay(Vector3 _start, Vector3 _dir, Color _color) { }
		public static void DrawRay(Vector3 _start, Vector3 _dir, Color _color, float _duration) { }
		public static void DrawRay(Vector3 _start, Vector3 _dir, Color _color, float _duration, bool _depthTest) { }

		static void Write(object _message, LogType _type) {
			string text = _message == null ? "Null" : _message.ToString();
			if(writeToConsole) Console.WriteLine(_type == LogType.Log ? text : _type + ": " + text);
			Application.SendLog(text, (_message as Exception)?.StackTrace ?? "", _type);
		}
	}
}
