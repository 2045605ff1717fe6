// Part of the Unity engine stand-in: engine enums, with Unity 4's values.
namespace UnityEngine {
	public enum Space { Self = 1 }
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }
	public enum RenderTextureFormat { RGB565 = 4, Default = 7 }
	public enum ForceMode { Force = 0 }
	public enum LogType { Error = 0, Warning = 2, Log = 3 }
	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }
}
