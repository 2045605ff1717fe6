// Part of the Unity engine stand-in: device side of the push plugin's Java class (whether a push notification opened the app).
namespace UnityEngine {
	public sealed class PushLaunchDevice : IAndroidDevice {
		public const string JavaClass = "com.parse.unity.PushLaunch";
		public static readonly PushLaunchDevice instance = new PushLaunchDevice();

		/// <summary>Host: the app was opened from a push notification (until Engine.Reset).</summary>
		public bool launchedFromPush;

		static PushLaunchDevice() { Engine.onReset += () => instance.launchedFromPush = false; }

		public object Call(string _method, object[] _args) {
			if(_method == "wasLaunchedFromPush") return launchedFromPush;
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method " + _method + " in " + JavaClass);
		}
	}
}
