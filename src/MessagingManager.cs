using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using VELMENIX.Util;

using Firebase.Messaging;

using Firebase;


public class MessagingManager : MonoBehaviour 
{

	private static MessagingManager _instance;

	public DependencyStatus dependencyStatus;

	public Dictionary<string, string> dataReceived = new Dictionary<string, string>();

	public static MessagingManager Instance
	{
		get{
			if(_instance == null)
			{
				_instance = FindObjectOfType<MessagingManager>();
			}
			return _instance;
		}
	}

	public void Start () 
	{
		Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
			dependencyStatus = task.Result;
			if (dependencyStatus == DependencyStatus.Available) 
			{
				InitializeFirebase();
			} 
			else 
			{
				UnityEngine.Debug.LogError(
					"Firebase Messaging : Could not resolve all Firebase dependencies: " + dependencyStatus);
			}
		});
	}


	void InitializeFirebase() 
	{
		FirebaseMessaging.MessageReceived += OnMessageReceived;
		FirebaseMessaging.TokenReceived += OnTokenReceived;
		UnityEngine.Debug.Log("Firebase Messaging : Initialized");
	}

	public string GetOpenedFromNotification(string key)
	{
	#if UNITY_IOS
		return "fromNotification";
	#else
		AndroidJavaClass lUnityPlayers = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject lActivity = lUnityPlayers.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject intent = lActivity.Call<AndroidJavaObject>("getIntent");
		return intent.Call<string>("getStringExtra",key);
	#endif
	}	

	public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e) 
	{
		UnityEngine.Debug.Log("Firebase Messaging : Received a new message");
		
		IDictionary<string,object> LData = new Dictionary<string, object>();

		FirebaseNotification lNotification = e.Message.Notification;
		if(lNotification != null) 
		{
			UnityEngine.Debug.Log("title: " + lNotification.Title);
			UnityEngine.Debug.Log("body: " + lNotification.Body);
			LData.Add("title",lNotification.Title);
			LData.Add("body",lNotification.Body);
			dataReceived[lNotification.Title] = lNotification.Body;
		}

		if (e.Message.From.Length > 0)
		{
			UnityEngine.Debug.Log("from: " + e.Message.From);
			LData.Add("from",e.Message.From);
		}

		if (e.Message.Link != null) 
		{
			UnityEngine.Debug.Log("link: " + e.Message.Link);
			LData.Add("link",e.Message.Link.ToString());
		}

		if (e.Message.Data.Count > 0) 
		{
			UnityEngine.Debug.Log("data:");
			foreach (KeyValuePair<string, string> iter in e.Message.Data) 
			{
				UnityEngine.Debug.Log("  " + iter.Key + ": " + iter.Value);
			}
		}
	}
	
	public virtual void OnTokenReceived(object sender, TokenReceivedEventArgs token) 
	{
		UnityEngine.Debug.Log("Firebase Messaging : Received Registration Token");	
		
		IDictionary<string,object> LData = new Dictionary<string, object>();
		LData.Add("token",token.Token);

		UnityEngine.PlayerPrefs.SetString("FirebaseToken",token.Token);
	}

	public void SendNotification( IDictionary<string,string> MessageData , string recieverToken , string title, string description , string tag = "" , bool highPriority = true)
	{
		UnityEngine.Debug.Log("SendNotification "+description);
		StartCoroutine( FirebaseNotification(MessageData,recieverToken, title, description, tag, highPriority));
	}
	public System.Collections.IEnumerator FirebaseNotification(IDictionary<string,string> MessageData,string token, string title, string description, string tag, bool highPriority = true)
	{	
		string url 			= "https://fcm.googleapis.com/fcm/send";
		//*--Construir JSON para request POST--*//		

		JSONNode notification 			= new JSONObject();
		notification["body"] 			= description;
		notification["title"] 			= title;
		if(highPriority)
		notification["sound"] 			= "snd_notificacion";
		if(tag != string.Empty)
		notification["tag"] 			= tag;

		JSONNode message 				= new JSONObject();
		message["to"] 					= token; 
		message["notification"] 		= notification;
		if(highPriority)
		message["priority"] 			= "high";
		else
		message["priority"] 			= "normal";

		if(MessageData != null && MessageData.Keys.Count > 0)
		{
			JSONNode data = new JSONObject();
			foreach(KeyValuePair<string,string> value in MessageData)
			{
				data[value.Key] = value.Value;
			}
			message["data"] 		= data;
		}

		WWW request = new WWW(url, System.Text.Encoding.UTF8.GetBytes(message.ToString()), new Dictionary<string, string>() { {"Content-Type", "application/json" }, {"Authorization" , "key=YOUR_FCM_SERVER_KEY"} });
		yield return request;
	}

	public string GetFirebaseMessagingToken()
	{
		return PlayerPrefs.GetString("FirebaseToken",string.Empty);
	}

	public void OnDestroy()
	{
		FirebaseMessaging.MessageReceived -= OnMessageReceived;
		FirebaseMessaging.TokenReceived -= OnTokenReceived;
	}
}
