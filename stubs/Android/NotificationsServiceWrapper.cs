// Stands in for the native Android class com.bridadex.notifications.NotificationsServiceWrapper (local notifications), reached through AndroidJavaClass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.bridadex.notifications
{
	public static class NotificationsServiceWrapper
	{
		public class Notification
		{
			public string NameId, Title, Message, TickerText, IconName, SoundName;
			public bool ExactTime;
			public long TimeToShow, RepeatTime; // milliseconds
			public int Priority, Repeats, Color;
			public long[] VibrationPattern;
			public DateTime ScheduledAt, ShowAt;
		}

		// The intent extra that names the notification the game was opened from.
		public const string NameArgument = "notification_name";

		// Kept: the notifications scheduled (by name) and whether the service is active.
		public static readonly List<Notification> Scheduled = new List<Notification>();
		public static bool Active, Initialized;

		static NotificationsServiceWrapper() { PluginHost.OnReset(() => { Scheduled.Clear(); Active = Initialized = false; }); }

		public static void init(object activity) { Initialized = true; }
		public static string getNotificationNameArgument() { return NameArgument; }
		public static void setNotificationsServicesActive(bool active) { Active = active; }

		public static void updateNotification(string nameID, string title, string message, string tickerText, bool exactTime, long timeToShow, int priority, int repeats, long repeatTime, string iconName, string soundName, long[] vibrationPattern, int color)
		{
			removeNotification(nameID);
			Scheduled.Add(new Notification
			{
				NameId = nameID, Title = title, Message = message, TickerText = tickerText, ExactTime = exactTime, TimeToShow = timeToShow,
				Priority = priority, Repeats = repeats, RepeatTime = repeatTime, IconName = iconName, SoundName = soundName,
				VibrationPattern = vibrationPattern, Color = color, ScheduledAt = DateTime.Now, ShowAt = DateTime.Now.AddMilliseconds(timeToShow)
			});
		}

		public static void removeNotification(string nameID) { Scheduled.RemoveAll(n => n.NameId == nameID); }

		public static string getNotificationsDebugInfo()
		{
			return string.Join("\n", Scheduled.Select(n => n.NameId + " at " + n.ShowAt.ToString("u") + " (" + n.TimeToShow + " ms): " + n.Title));
		}
	}
}
