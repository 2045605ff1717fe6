// Part of the Unity engine stand-in: UnityEngine.Application (records level loads, URLs and screenshots; no scene is built).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public sealed class Application {
		public delegate void LogCallback(string _condition, string _stackTrace, LogType _type);

		static string s_persistentDataPath;
		static LogCallback s_logCallback;

		/// <summary>Host setting; defaults to a folder under the system's temp folder, created on first use.</summary>
		public static string persistentDataPath {
			get {
				if(s_persistentDataPath == null) s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent-" + Environment.ProcessId);
				Directory.CreateDirectory(s_persistentDataPath);
				return s_persistentDataPath;
			}
			set { s_persistentDataPath = value; }
		}
		public static string temporaryCachePath { get { return persistentDataPath; } }

		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isEditor = false;
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground = false;

		/// <summary>Name and index of the level last loaded; levelNames (host setting) maps one to the other.</summary>
		public static string loadedLevelName = "";
		public static int loadedLevel = 0;
		public static string[] levelNames = new string[0];
		public static bool isLoadingLevel { get { return false; } }
		/// <summary>Host record: every level name loaded, every URL opened, whether Quit was called.</summary>
		public static readonly List<string> loadedLevels = new List<string>();
		public static readonly List<string> openedURLs = new List<string>();
		public static bool quitRequested;

		static Application() {
			Engine.onReset += () => {
				loadedLevelName = ""; loadedLevel = 0;
				loadedLevels.Clear(); openedURLs.Clear(); quitRequested = false;
			};
		}

		public static void LoadLevel(string _name) {
			Time.s_levelLoadTime = Time.s_time;
			loadedLevelName = _name;
			loadedLevel = Array.IndexOf(levelNames, _name);
			loadedLevels.Add(_name);
		}
		public static void LoadLevel(int _index) {
			Time.s_levelLoadTime = Time.s_time;
			loadedLevel = _index;
			loadedLevelName = _index >= 0 && _index < levelNames.Length ? levelNames[_index] : "";
			loadedLevels.Add(loadedLevelName);
		}
		public static AsyncOperation LoadLevelAsync(string _name) { LoadLevel(_name); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAsync(int _index) { LoadLevel(_index); return new AsyncOperation(); }

		public static void Quit() { quitRequested = true; }
		public static void OpenURL(string _url) { openedURLs.Add(_url); }

		/// <summary>Writes a blank 1x1 PNG named _filename under persistentDataPath.</summary>
		public static void CaptureScreenshot(string _filename) { CaptureScreenshot(_filename, 0); }
		public static void CaptureScreenshot(string _filename, int _superSize) {
			File.WriteAllBytes(Path.Combine(persistentDataPath, _filename), Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC"));
		}

		public static void RegisterLogCallback(LogCallback _handler) { s_logCallback = _handler; }
		internal static void SendLog(string _condition, string _stackTrace, LogType _type) {
			if(s_logCallback != null) s_logCallback(_condition, _stackTrace, _type);
		}
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public int priority;
		public bool allowSceneActivation = true;
	}
}
