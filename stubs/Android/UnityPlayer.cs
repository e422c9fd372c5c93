// Stands in for the native Android classes com.unity3d.player.UnityPlayer (currentActivity, UnitySendMessage) and the activity and intent it hands out.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		public static Activity currentActivity;

		static UnityPlayer() { PluginHost.OnReset(() => currentActivity = new Activity()); }

		// As the native side does: the message reaches the named GameObject on a later frame.
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			PluginHost.Post(() =>
			{
				var go = GameObject.Find(gameObjectName);
				if (go == null) { Debug.LogWarning("UnitySendMessage: no GameObject " + gameObjectName); return; }
				if (message == null) go.SendMessage(methodName); else go.SendMessage(methodName, message);
			});
		}
	}

	public class Activity
	{
		// The intent that opened the game: its extras are empty unless a test puts some (e.g. the opened notification).
		public readonly Intent intent = new Intent();
		public Intent getIntent() { return intent; }
		public Activity getApplicationContext() { return this; }
	}

	public class Intent
	{
		public readonly Dictionary<string, string> Extras = new Dictionary<string, string>();
		public string getStringExtra(string key) { string v; return Extras.TryGetValue(key, out v) ? v : null; }
	}
}
