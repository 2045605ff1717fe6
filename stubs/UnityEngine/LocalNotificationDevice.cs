// Part of the Unity engine stand-in: device side of the game's Java local-notification class (keeps scheduled notifications by request id).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class LocalNotificationDevice : IAndroidDevice {
		public const string JavaClass = "com.norraria.trn2.TRN2LocalNotification";
		public static readonly LocalNotificationDevice instance = new LocalNotificationDevice();

		public sealed class Notification {
			public int requestId;
			public long delayMillis;
			public string title, message, icon, sound;
		}

		/// <summary>Scheduled notifications by request id.</summary>
		public readonly SortedDictionary<int, Notification> notifications = new SortedDictionary<int, Notification>();

		static LocalNotificationDevice() { Engine.onReset += () => instance.notifications.Clear(); }

		public object Call(string _method, object[] _args) {
			switch(_method) {
				case "AddNotification":
					Notification n = new Notification {
						delayMillis = Convert.ToInt64(_args[0]), requestId = Convert.ToInt32(_args[1]),
						title = (string)_args[2], message = (string)_args[3], icon = (string)_args[4], sound = (string)_args[5]
					};
					notifications[n.requestId] = n;
					return null;
				case "CancelNotification":
					notifications.Remove(Convert.ToInt32(_args[0]));
					return null;
				default:
					throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method " + _method + " in " + JavaClass);
			}
		}
	}
}
