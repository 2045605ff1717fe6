/*
 * Schedules notifications through EtceteraAndroid and stores each returned id in PlayerPrefs under
 * AndroidNotificationId followed by its slot number. The slot count lives in
 * NumOfAndroidNotifications. CancelAll cancels every recorded id and resets the count, and the old
 * slot keys are overwritten by later schedules.
 */
using UnityEngine;

public class NotificationsAndroidPrime31 : INotifications {
	public override void CancelAll() {
		int notificationNum = PlayerPrefs.GetInt("NumOfAndroidNotifications", 0);
		for(int i=0 ; i<notificationNum ; ++i) {
			int notificationId = PlayerPrefs.GetInt("AndroidNotificationId"+i, 0);
			EtceteraAndroid.cancelNotification(notificationId);
		}
		PlayerPrefs.SetInt("NumOfAndroidNotifications", 0);
	}
	public override void ScheduleNotification(float _secondsFromNow, string _title, string _msg, string _icon, string _sound) {
		int pos = PlayerPrefs.GetInt("NumOfAndroidNotifications", 0);

		// The long cast truncates seconds, so 2.9 becomes 2; the slot index goes last.
		int notificationId = EtceteraAndroid.scheduleNotification((long)_secondsFromNow, _title, _msg, _msg, string.Empty, pos);
		
	  PlayerPrefs.SetInt("AndroidNotificationId"+pos, notificationId);
		PlayerPrefs.SetInt("NumOfAndroidNotifications", pos+1);
	}
}
