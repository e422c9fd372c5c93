using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using VELMENIX.Util;
using UnityEngine;

using Firebase.Messaging;

public class FirebaseMessagingManager : MonoBehaviour
{
    public Dictionary<string, string> dataReceived = new Dictionary<string, string>();
    bool _initialized;
    [SerializeField]
    string _fcmUrl = "https://fcm.googleapis.com/fcm/send";

    /// <summary>
    /// Handlers are added only here, and every member that checks the flag does nothing before this
    /// runs. That happens only once Firebase dependencies are available.
    /// </summary>
    public void Init()
    {
        _initialized = true;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
    }

    /// <summary>
    /// Gets a string extra of the intent that opened the app
    /// </summary>
    /// <param name="key">The specific key</param>
    /// <returns>
    ///     Value for the key
    /// </returns>
    public string GetOpenedFromNotification(string key)
    {
        // Android only: reads a string extra from the intent that launched the activity.
        // getStringExtra returns null when the key is absent, while the uninitialized path returns
        // an empty string, so callers should handle both.
        if (_initialized)
        {
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject playerActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject intent = playerActivity.Call<AndroidJavaObject>("getIntent");

            string extraValue = intent.Call<string>("getStringExtra", key);

            return extraValue;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Any Message Received from Firebase Messaging Service
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        if (_initialized)
        {
            Debug.Log("Firebase Messaging : Received a new message");
            Dictionary<string, object> data = new Dictionary<string, object>();
            var notification = e.Message.Notification;
            if (notification != null)
            {
                Debug.Log("title: " + notification.Title);
                Debug.Log("body: " + notification.Body);
                var title = notification.Title;
                var body = notification.Body;

                data.Add("title", title);
                data.Add("body", body);
                dataReceived[title] = body;
            }

            if (e.Message.From.Length > 0)
            {
                Debug.Log("from: " + e.Message.From);

                data.Add("from", e.Message.From);
            }
            if (e.Message.Link != null)
            {
                Debug.Log("link: " + e.Message.Link.ToString());

                data.Add("link", e.Message.Link.ToString());
            }
            if (e.Message.Data.Count > 0)
            {

                Debug.Log("data:");
                foreach (KeyValuePair<string, string> msgData in e.Message.Data)
                {
                    Debug.Log("  " + msgData.Key + ": " + msgData.Value);
                }
            }
        }
    }

    /// <summary>
    /// The target when a new Messaging Token is received.
    /// You can store it in your data base if is necesary
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="token"></param>
    public virtual void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        if (_initialized)
        {
            Debug.Log("Firebase Messaging : Received Registration Token");

            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("token", token.Token);

            // The token persists across runs. GetFirebaseMessagingToken returns an empty string
            // until one has been received.
            PlayerPrefs.SetString("FirebaseToken", token.Token);
        }
    }


    /// <summary>
    /// Send a custom Message to a specific Device reporter by the recieverToken should match with tag
    /// </summary>
    public void SendNotification(IDictionary<string, string> MessageData, string recieverToken, string title, string description, string tag = "", bool highPriority = true)
    {
        if (_initialized)
        {
            Debug.Log("SendNotification " + description + " to " + recieverToken);
            // Runs as a coroutine on this component, so deactivating or destroying its GameObject
            // stops a send in progress.
            StartCoroutine(FirebaseNotification(MessageData, recieverToken, title, description, tag, highPriority));
        }
    }

    /// <summary>
    /// Staring Coroutine
    /// </summary>
    /// <param name="MessageData">This is anny Dictionary with information the program can bundle up and send along withh the message</param>
    /// <param name="token">The especific token that recieves the notification</param>
    /// <param name="title">Title of the notification</param>
    /// <param name="description">Body or Description of the notification</param>
    /// <param name="tag">Info Bundled </param>
    /// <returns></returns>
    public IEnumerator FirebaseNotification(IDictionary<string, string> MessageData, string token, string title, string description, string tag, bool highPriority = true)
    {
        if (_initialized)
        {
            string url = _fcmUrl;

            VELMENIX.Util.JSONNode notification = new VELMENIX.Util.JSONObject();
            notification["body"] = description;
            notification["title"] = title;

            // The sound key and "high" priority go together. Normal-priority messages carry no
            // sound key.
            if (highPriority)
                notification["sound"] = string.Empty;

            // The tag is only included when one is given. On Android, a later notification with
            // the same tag replaces the earlier one.
            if (tag != string.Empty)
                notification["tag"] = tag;

            JSONNode message = new JSONObject();

            message["to"] = token;
            message["notification"] = notification;
            if (highPriority)
            {
                message["priority"] = "high";
            }
            else
            {
                message["priority"] = "normal";
            }

            // The data block is left out entirely when there are no entries, so null and an empty
            // dictionary are treated the same.
            if (MessageData != null &&  MessageData.Keys.Count > 0)
            {
                VELMENIX.Util.JSONNode data = new VELMENIX.Util.JSONObject();
                foreach (var item in MessageData)
                {
                    data[item.Key] = item.Value;
                }

                message["data"] = data;
            }
            // Passing a body makes WWW send a POST with these headers. Yielding waits for the
            // request to finish.
            WWW request = new WWW(url, Encoding.UTF8.GetBytes(message.ToString()), new Dictionary<string, string>()
            {
                {"Content-Type" , "application/json"},
                { "Authorization", "key=YOUR_FCM_SERVER_KEY" }
            });
            yield return request;
        }
    }

    public string GetFirebaseMessagingToken()
    {
        string token = PlayerPrefs.GetString("FirebaseToken", string.Empty);

        return token;
    }

    /// <summary>
    /// Both events are static, so they must be removed here or this destroyed component would keep
    /// receiving callbacks.
    /// </summary>
    public void OnDestroy()
    {
        if (_initialized)
        {
            Firebase.Messaging.FirebaseMessaging.MessageReceived -= OnMessageReceived;
            Firebase.Messaging.FirebaseMessaging.TokenReceived -= OnTokenReceived;
        }
    }
}
