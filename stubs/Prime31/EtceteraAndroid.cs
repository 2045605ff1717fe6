// Stand-in for Prime31's EtceteraAndroid plugin (local notifications part): keeps scheduled notifications by id.
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	public class Notification
	{
		public long secondsFromNow;
		public string title, subtitle, tickerText, extraData;
		public int requestCode;
	}

	public static readonly Dictionary<int, Notification> scheduled = new Dictionary<int, Notification>();
	static int s_nextId;

	static EtceteraAndroid() { Engine.onReset += () => { scheduled.Clear(); s_nextId = 0; }; }

	/// <summary>
	/// Only stores it under the next counter id; the real plugin posts an Android notification.
	/// </summary>
	public static int scheduleNotification(long _secondsFromNow, string _title, string _subtitle, string _tickerText, string _extraData, int _requestCode)
	{
		int id = ++s_nextId;
		scheduled[id] = new Notification { secondsFromNow = _secondsFromNow, title = _title, subtitle = _subtitle, tickerText = _tickerText, extraData = _extraData, requestCode = _requestCode };
		return id;
	}

	public static void cancelNotification(int _id) { scheduled.Remove(_id); }
}
