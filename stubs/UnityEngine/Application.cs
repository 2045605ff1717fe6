// Part of the Unity engine stand-in: UnityEngine.Application (records level loads, ends the scene's objects, no scene is built; screenshots).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public sealed class Application {
		static string s_persistentDataPath;

		/// <summary>Host setting; defaults to a folder under the system's temp folder, created on first use.</summary>
		public static string persistentDataPath {
			get {
				if(s_persistentDataPath == null) s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent-" + Environment.ProcessId);
				Directory.CreateDirectory(s_persistentDataPath);
				return s_persistentDataPath;
			}
			set { s_persistentDataPath = value; }
		}

		public static string loadedLevelName = "";
		/// <summary>Host record: every level name loaded.</summary>
		public static readonly List<string> loadedLevels = new List<string>();

		static Application() {
			Engine.onReset += () => {
				loadedLevelName = "";
				loadedLevels.Clear();
			};
		}

		/// <summary>The scene's objects go at the end of the frame, but those kept with DontDestroyOnLoad and the assets.</summary>
		public static void LoadLevel(string _name) {
			foreach(GameObject go in Engine.objects.ToArray())
				if(go.transform.parent == null && !go.m_keepOnLoad) Object.Destroy(go);
			loadedLevelName = _name;
			loadedLevels.Add(_name);
		}

		/// <summary>Writes a blank 1x1 PNG named _filename under persistentDataPath.</summary>
		public static void CaptureScreenshot(string _filename) { CaptureScreenshot(_filename, 0); }
		public static void CaptureScreenshot(string _filename, int _superSize) {
			File.WriteAllBytes(Path.Combine(persistentDataPath, _filename), Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC"));
		}
	}
}
