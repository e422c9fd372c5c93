/*
 * Singleton C# front for a static Java notifications wrapper class, which every public method
 * calls through JNI. Awake initializes the wrapper with the current Android activity and reads the
 * launching intent to learn which notification, if any, opened the game. Focus and pause events
 * reread the intent, so a resume from a notification is also caught. Services are switched on 0.1
 * seconds after initialization. Logging depends on the serialized _debug flag.
 */
using UnityEngine;

public class NotificationsAdapter : MonoBehaviour 
{
	private static NotificationsAdapter s_instance;
	
	private AndroidJavaObject notifications;
	private string notificationsClassWrapperJNI = "com.bridadex.notifications.NotificationsServiceWrapper";

	private string openedNotificationId;

	[SerializeField]
	private bool _debug;

	public static NotificationsAdapter GetInstance()
	{
		return s_instance;
	}
	
	private void Awake()
	{
		
		if(s_instance == null)
		{
			s_instance = this;
			Initialize();
		}
		else
		{
			GameObject.Destroy(gameObject);
		}
	}
	
	private void Initialize()
	{
		notifications = new AndroidJavaClass(notificationsClassWrapperJNI);

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = jc.GetStatic<AndroidJavaObject>("currentActivity");

		notifications.CallStatic("init", act);

		//while seared for notification
		AndroidJavaObject intent = act.Call<AndroidJavaObject>("getIntent");

		// The extra's key comes from the wrapper instead of being fixed here. getStringExtra
		// returns null when the intent carries no such extra.
		string notificationNameArgument = notifications.CallStatic<string>("getNotificationNameArgument");

		openedNotificationId = intent.Call<string>("getStringExtra", notificationNameArgument);

		// Invoke finds the method by its string name, so renaming activate would silently stop
		// this call.
		this.Invoke("activate", 0.1f);
	}

	public void UpdateOpenedNotification()
	{
		if(s_instance == null)
		{
			return;
		}

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");		
		AndroidJavaObject act = jc.GetStatic<AndroidJavaObject>("currentActivity");

		//while seared for notification
		AndroidJavaObject intent = act.Call<AndroidJavaObject>("getIntent");

		// When getIntent returns null, the previously read id is kept.
		if( intent != null)
		{
			string notificationNameArgument = notifications.CallStatic<string>("getNotificationNameArgument");
			openedNotificationId = intent.Call<string>("getStringExtra", notificationNameArgument);
		}

	}
	
	void Start () 
	{
	}

	/// <summary>
	/// Returns the id from the most recently read intent, or null when the game was not opened from
	/// a notification.
	/// </summary>
	public string GameOpenedFromNotification()
	{
		return openedNotificationId;
	}
	
	public void activate()
	{
		setNotificationsServicesActive(true);
	}
	
	public void addnotificationnow()
	{
		// In the millisecond units NotificationSchedduler uses, 10000 schedules this test
		// notification ten seconds ahead.
		addNotification("test","Test","this is a test notification","testing notif",true,10000,2,0,0,"ic_stat_notify_msg", "zombie5",null, 4478310);
	}



	public bool isNotificationsServiceActive()
	{
		return notifications.CallStatic<bool>("isNotificationsServiceActive");
	}

	public void setNotificationsServicesActive(bool active)
	{
		notifications.CallStatic("setNotificationsServicesActive", active);
		if(_debug)
		{
			Debug.Log("Notifcations: setNotificationsServicesActive(" + active +") called");
		}
	}

	public string getNotificationsList()
	{
		return notifications.CallStatic<string>("getNotificationsList");
	}

	public void addNotification(string nameID, string title, string message, string tickerText, bool exactTime, long timeToShow, int priority, int repeats, long repeatTime, string iconName, string soundName, long[] vibrationPattern, int color)
	{
		notifications.CallStatic("addNotification",nameID, title, message, tickerText, exactTime, timeToShow, priority, repeats, repeatTime, iconName,soundName,vibrationPattern,color);
		if(_debug)
		{
			Debug.Log("Notifcations: addNotification() called");
		}
	}

	public void addNotificationDependency(string notificationNameID, string dependsOnId, int minWaitTimeBetween)
	{
		notifications.CallStatic("addNotificationDependency", notificationNameID, dependsOnId,minWaitTimeBetween);
		if(_debug)
		{
			Debug.Log("Notifcations: addNotificationDependency() called");
		}
	}
	
	/// <summary>
	/// Each update also queries the wrapper's debug info, even with _debug off, although the text
	/// is logged only when _debug is set.
	/// </summary>
	public void updateNotification(string nameID, string title, string message, string tickerText, bool exactTime, long timeToShow, int priority, int repeats, long repeatTime, string iconName, string soundName, long[] vibrationPattern, int color)
	{
		notifications.CallStatic("updateNotification",nameID, title, message, tickerText, exactTime, timeToShow, priority, repeats, repeatTime, iconName,soundName,vibrationPattern,color);
		showNotificationsDebugInfo();
	}

	public void removeNotification(string nameID)
	{
		notifications.CallStatic("removeNotification",nameID);

	}

	public string getNotificationNameArgument()
	{


		return notifications.CallStatic<string>("getNotificationNameArgument");


	}

	public void removeNotificationDependency(string nameID, string dependendsOn)
	{
		notifications.CallStatic("removeNotificationDependency",nameID,dependendsOn);
		if(_debug)
		{
			Debug.Log("Notifcations: removeNotification() called");
		}
	}

	public void showNotificationsDebugInfo()
	{
		string show = "Notifcations: getNotificationsDebugInfo called: \n\n";
		show+=notifications.CallStatic<string>("getNotificationsDebugInfo"); 

		if(_debug)
		{
			Debug.Log(show);
		}
	}
	
	public void showDependenciesDebugInfo()
	{
		string show = "Notifcations: showDependenciesDebugInfo called: \n\n";
		show+=notifications.CallStatic<string>("getDependenciesDebugInfo");
		if(_debug)
		{
			Debug.Log(show);
		}
	}

	void OnApplicationFocus(bool focus)
	{
		UpdateOpenedNotification();
	}
	
	void OnApplicationPause(bool pause)
	{
		UpdateOpenedNotification();
	}
	
}
