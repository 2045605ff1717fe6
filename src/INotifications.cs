/*
 * Contract for local notifications: schedule one a number of seconds from now with a title,
 * message, icon and sound, or cancel all of them.
 */
using UnityEngine;

public abstract class INotifications {
	public abstract void CancelAll();
	public abstract void ScheduleNotification(float _secondsFromNow, string _title, string _msg, string _icon, string _sound);
}
