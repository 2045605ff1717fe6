/*
 * Notification backend that neither schedules nor cancels anything and only writes each request,
 * with delay, message, sound and icon, to the Unity log.
 */
using UnityEngine;

public class NotificationsFake : INotifications {
	public override void CancelAll() {
		Debug.Log("Cancelling all notifications");
	}
	public override void ScheduleNotification(float _secondsFromNow, string _title, string _msg, string _icon, string _sound) {
		Debug.Log("Scheduling notificaion after "+ _secondsFromNow+":"+ _msg+"("+_sound+", "+_icon+")");
	}
}
