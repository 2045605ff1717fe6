// Part of the Unity engine stand-in: AndroidJavaObject/AndroidJavaClass; calls go to the device stand-in registered for the Java class name.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>A stand-in for the Java side of one class: answers its static and instance methods.</summary>
	public interface IAndroidDevice {
		object Call(string _method, object[] _args);
	}

	public sealed class AndroidJavaException : Exception {
		public AndroidJavaException(string _message) : base(_message) { }
	}

	public class AndroidJavaObject : IDisposable {
		static readonly Dictionary<string, IAndroidDevice> devices = new Dictionary<string, IAndroidDevice>();
		static AndroidJavaObject() {
			RegisterDefaults();
			Engine.onReset += RegisterDefaults;
		}
		static void RegisterDefaults() {
			devices.Clear();
			RegisterDevice(LocalNotificationDevice.JavaClass, LocalNotificationDevice.instance);
			RegisterDevice(PushLaunchDevice.JavaClass, PushLaunchDevice.instance);
		}

		/// <summary>Host: the device stand-in that answers calls on _className (until Engine.Reset).</summary>
		public static void RegisterDevice(string _className, IAndroidDevice _device) { devices[_className] = _device; }
		public static IAndroidDevice GetDevice(string _className) { IAndroidDevice d; return devices.TryGetValue(_className, out d) ? d : null; }

		readonly string className;
		readonly IAndroidDevice device;

		public AndroidJavaObject(string _className, params object[] _args) {
			className = _className;
			device = GetDevice(_className);
			if(device == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + _className);
		}

		public void CallStatic(string _methodName, params object[] _args) { device.Call(_methodName, _args); }
		public T CallStatic<T>(string _methodName, params object[] _args) { return Convert<T>(device.Call(_methodName, _args)); }
		public void Dispose() { }

		static T Convert<T>(object _result) {
			if(_result == null) return default(T);
			if(_result is T) return (T)_result;
			return (T)System.Convert.ChangeType(_result, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string _className) : base(_className) { }
	}
}
