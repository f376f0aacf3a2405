using Notifications;
using UnityEngine;

/// <summary>
/// Device-local reminders over the device's notification service, each one-shot reminder under
/// its own id.
/// </summary>
public static class LocalNotificationManager
{
	private static int _nextId;

	/// <summary>
	/// Reminders left from the last run are dropped: the player is back.
	/// </summary>
	public static void Init()
	{
		DeviceNotifications.CancelAll();
		_nextId = 0;
	}

	public static void SendOnShotNotification(int delaySeconds, string title, string text)
	{
		_nextId++;
		DeviceNotifications.ScheduleOneShot(_nextId, delaySeconds, title, text);
		Debug.Log("Notification " + _nextId + " in " + delaySeconds + " s: " + title + ": " + text);
	}

	public static void CancelAllNotifications()
	{
		DeviceNotifications.CancelAll();
		Debug.Log("Notifications cancelled");
	}
}
