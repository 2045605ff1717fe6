/*
 * Schedules Android local notifications through static calls on a Java plugin class, numbering
 * them with a counter kept in PlayerPrefs under NumOfAndroidNotifications. Each new notification
 * uses the current count as its request id. CancelAll cancels ids from 0 up to the count and then
 * resets the count to 0.
 */
using UnityEngine;

public class NotificationsAndroid : INotifications {
	private void ScheduleNotificationBinding(float _secondsFromNow, int _requestId, string _title, string _message, string _icon, string _sound) {
		// Keeps the text before the first dot, so "chime.wav" becomes "chime".
		_sound = _sound.Split('.')[0];
		_icon = _icon.Split('.')[0];

		using(AndroidJavaClass jc = new AndroidJavaClass("com.norraria.trn2.TRN2LocalNotification")) {
			// Converts seconds to milliseconds: 1.5 becomes 1500.
			jc.CallStatic("AddNotification", (long)(_secondsFromNow*1000), _requestId, _title, _message, _icon, _sound);
		}
	}
	private void CancelNotificationBinding(int _requestId) {
		using(AndroidJavaClass jc = new AndroidJavaClass("com.norraria.trn2.TRN2LocalNotification")) {
			jc.CallStatic("CancelNotification", _requestId);
		}
	}
	public override void CancelAll() {
		int notificationNum = PlayerPrefs.GetInt("NumOfAndroidNotifications", 0);
		for(int i=0 ; i<notificationNum ; ++i) {
			CancelNotificationBinding(i);
		}
		PlayerPrefs.SetInt("NumOfAndroidNotifications", 0);
	}
	public override void ScheduleNotification(float _secondsFromNow, string _title, string _msg, string _icon, string _sound) {
		int notificationNum = PlayerPrefs.GetInt("NumOfAndroidNotifications", 0);
		// The id is the count before the increment, so ids run 0, 1, 2 and so on until CancelAll
		// resets them.
		ScheduleNotificationBinding(_secondsFromNow, notificationNum, _title, _msg, _icon, _sound);
		
		PlayerPrefs.SetInt("NumOfAndroidNotifications", notificationNum+1);
	}
}
