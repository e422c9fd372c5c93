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
			public string NameId, Title;
			public bool ExactTime;
			public long TimeToShow; // milliseconds
			public DateTime ShowAt;
		}

		// The intent extra that names the notification the game was opened from.
		public const string NameArgument = "notification_name";

		// Kept: the notifications scheduled (by name) and whether the service is active.
		public static readonly List<Notification> Scheduled = new List<Notification>();
		public static bool Active;

		static NotificationsServiceWrapper() { PluginHost.OnReset(() => { Scheduled.Clear(); Active = false; }); }

		public static void init(object activity) { }
		public static string getNotificationNameArgument() { return NameArgument; }
		public static void setNotificationsServicesActive(bool active) { Active = active; }

		public static void updateNotification(string nameID, string title, string message, string tickerText, bool exactTime, long timeToShow, int priority, int repeats, long repeatTime, string iconName, string soundName, long[] vibrationPattern, int color)
		{
			removeNotification(nameID);
			Scheduled.Add(new Notification
			{
				NameId = nameID, Title = title, ExactTime = exactTime, TimeToShow = timeToShow, ShowAt = DateTime.Now.AddMilliseconds(timeToShow)
			});
			UnityEngine.Debug.Log("Notification scheduled: " + nameID + " at " + Scheduled[Scheduled.Count - 1].ShowAt.ToString("u") + ": " + title);
		}

		public static void removeNotification(string nameID) { Scheduled.RemoveAll(n => n.NameId == nameID); }

		public static string getNotificationsDebugInfo()
		{
			return string.Join("\n", Scheduled.Select(n => n.NameId + " at " + n.ShowAt.ToString("u") + " (" + n.TimeToShow + " ms): " + n.Title));
		}
	}
}
