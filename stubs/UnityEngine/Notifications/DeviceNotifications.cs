// Stand-in for the device's local-notification service (an Android/iOS notifications plug-in): keeps the scheduled one-shot reminders until cancelled; none is shown.
using System.Collections.Generic;

namespace Notifications
{
	public class ScheduledNotification
	{
		public int Id;
		public int DelaySeconds;
		public string Title;
		public string Text;
	}

	public static class DeviceNotifications
	{
		private static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

		public static IList<ScheduledNotification> Scheduled
		{
			get { return scheduled.AsReadOnly(); }
		}

		// A reminder with the id of a pending one replaces it.
		public static void ScheduleOneShot(int id, int delaySeconds, string title, string text)
		{
			scheduled.RemoveAll(n => n.Id == id);
			ScheduledNotification notification = new ScheduledNotification();
			notification.Id = id;
			notification.DelaySeconds = delaySeconds;
			notification.Title = title;
			notification.Text = text;
			scheduled.Add(notification);
		}

		public static void CancelAll()
		{
			scheduled.Clear();
		}
	}
}
