/*
 * Schedules the game's local notifications through NotificationsAdapter under three category
 * names: daily gift, starter pack and inactivity. Init must run before any scheduling, because it
 * loads the enabled categories from a remote string property and sets the inactivity reminder.
 * Each scheduler removes its named notification before adding it again, so repeated calls move the
 * reminder instead of stacking copies. The lifecycle callbacks keep the notification services on
 * only while the app is paused, unfocused or destroyed.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class NotificationSchedduler : MonoBehaviour 
{
	/// <summary>
	/// Milliseconds per hour and per minute. Delays below are computed as int products of these.
	/// </summary>
	private const int HOUR = 3600000;
	private const int MINUTE = 60000;

	[SerializeField]
	private bool _debug;

	private bool _initialized;
	private static NotificationSchedduler _instance;
	private List<string> activeNotifications;

	public static NotificationSchedduler Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = GameObject.FindObjectOfType<NotificationSchedduler>();
			}
			return _instance;
		}
	}

	public void Init()
	{
		_initialized = true;

		activeNotifications = new List<string>();
		// A comma-separated list of category names. A category missing from it disables its
		// scheduler even after Init.
		activeNotifications.AddRange(BxWrapper.Instance.GetStringProperty("notificationsCategoriesActive", "NotificationInactivity,NotificationStarterPack,NotificationDailyGift").Split(','));
		

		NotificationsAdapter.GetInstance().setNotificationsServicesActive(false);

		UpdateInactivityNotification();
	}

	public void SetDailyGiftNotification(int hours, int minutes = 0)
	{
		if(_initialized && activeNotifications.Contains("NotificationDailyGift"))
		{
			if(_debug)
			{
				Debug.Log("SetDailyGiftNotification hours " + hours);
			}
			NotificationsAdapter.GetInstance().removeNotification("NotificationDailyGift");
			// SetDailyGiftNotification(5, 30) gives 5*3,600,000 + 30*60,000 = 19,800,000 ms.
			NotificationsAdapter.GetInstance().updateNotification("NotificationDailyGift", Language.LanguageSettings.GetString("notificationTitleDailyGift"), Language.LanguageSettings.GetString("notificationMessageDailyGift"),string.Empty,true, HOUR*hours + MINUTE * minutes, 2,0,0,"ico_inactivity_notification",string.Empty,null,11184810);
		}
	}
	
	public void SetStarterPackNotification(int hours, int durationHours)
	{
		if(_initialized && activeNotifications.Contains("NotificationStarterPack"))
		{
			if(_debug)
			{
				Debug.Log("SetStarterPackNotification hours " + hours);
			}
			NotificationsAdapter.GetInstance().removeNotification("NotificationStarterPack");
			// The localized message is a format string whose {0} receives durationHours.
			NotificationsAdapter.GetInstance().updateNotification("NotificationStarterPack", Language.LanguageSettings.GetString("notificationTitleStarterPack"), string.Format(Language.LanguageSettings.GetString("notificationMessageStarterPack"),durationHours),string.Empty,true, HOUR*hours, 2,0,0,"ico_inactivity_notification",string.Empty,null,11184810);
		}
	}

	public void UpdateInactivityNotification()
	{
		if(_initialized && activeNotifications.Contains("NotificationInactivity"))
		{
			int days = BxWrapper.Instance.GetIntProperty("InactivityNotificationDays", 3);

			if(_debug)
			{
				Debug.Log("UpdateInactivityNotification days " + days);
			}

			NotificationsAdapter.GetInstance().removeNotification("NotificationInactivity");

			// Computed in int: the default 3 days gives 259,200,000 ms, and 24 days
			// (2,073,600,000) is the largest count that fits. Unlike the other two schedulers,
			// this one passes false for exactTime.
			NotificationsAdapter.GetInstance().updateNotification("NotificationInactivity", Language.LanguageSettings.GetString("notificationTitleInactivity"), Language.LanguageSettings.GetString("notificationMessageInactivity"), string.Empty,false,24*HOUR*days, 2,0,0,"ico_inactivity_notification",string.Empty,null,11184810);
		}
	}

	/// <summary>
	/// Runs without the Init or category checks.
	/// </summary>
	public void RemoveStarterPackNotification()
	{
		NotificationsAdapter.GetInstance().removeNotification("NotificationStarterPack");
	}

	void OnApplicationFocus( bool focus )
	{
		NotificationsAdapter.GetInstance().setNotificationsServicesActive(!focus);
	}
	
	void OnApplicationPause( bool pause )
	{

		NotificationsAdapter.GetInstance().setNotificationsServicesActive(pause);
	}

	void OnDestroy()
	{
		NotificationsAdapter.GetInstance().setNotificationsServicesActive(true);
	}
}
