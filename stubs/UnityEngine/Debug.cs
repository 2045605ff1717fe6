// Part of the Unity engine stand-in: UnityEngine.Debug (messages go to the console).
using System;

namespace UnityEngine {
	public static class Debug {
		public static bool isDebugBuild = true;
		/// <summary>Host setting: also print each message on the console.</summary>
		public static bool writeToConsole = true;

		static Debug() { Engine.onReset += () => isDebugBuild = true; }

		public static void Log(object _message) { Write(_message, LogType.Log); }
		public static void LogWarning(object _message) { Write(_message, LogType.Warning); }
		public static void LogError(object _message) { Write(_message, LogType.Error); }

		public static void DrawLine(Vector3 _start, Vector3 _end, Color _color) { }

		static void Write(object _message, LogType _type) {
			string text = _message == null ? "Null" : _message.ToString();
			if(writeToConsole) Console.WriteLine(_type == LogType.Log ? text : _type + ": " + text);
		}
	}
}
