// Stands in for the Firebase Unity SDK cloud messaging (Firebase.Messaging): a registration token for the device; the pushes kept for it arrive at the start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace Firebase.Messaging
{
	public class FirebaseNotification
	{
		public string Title { get; set; }
		public string Body { get; set; }
	}

	public class FirebaseMessage
	{
		public string From { get; set; } = string.Empty;
		public Uri Link { get; set; }
		public FirebaseNotification Notification { get; set; }
		public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
		public FirebaseMessage Message { get; private set; }
	}

	public class TokenReceivedEventArgs : EventArgs
	{
		public TokenReceivedEventArgs(string token) { Token = token; }
		public string Token { get; private set; }
	}

	public static class FirebaseMessaging
	{
		// Setting: this device's registration token, handed to the first handler on the next frame.
		public static string Token;
		// Setting: the fcm/send bodies kept for this device while the game was closed, each raised once to the first handler on the next frame.
		public static readonly List<string> Kept = new List<string>();
		static EventHandler<TokenReceivedEventArgs> _token;
		static EventHandler<MessageReceivedEventArgs> _message;
		static bool _tokenSent;

		static FirebaseMessaging() { PluginHost.OnReset(() => { Token = "stand-in-device-" + Guid.NewGuid().ToString("N"); _token = null; _message = null; Kept.Clear(); _tokenSent = false; }); }

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived
		{
			add
			{
				_message += value;
				foreach (var body in Kept.ToArray()) PluginHost.Post(() => _message?.Invoke(null, new MessageReceivedEventArgs(Message(body))));
				Kept.Clear();
			}
			remove { _message -= value; }
		}

		// A push as FCM hands it to the app: the notification's title and body, the data block.
		static FirebaseMessage Message(string body)
		{
			var json = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(body);
			var m = new FirebaseMessage();
			object part;
			if (json.TryGetValue("notification", out part)) { var n = (Dictionary<string, object>)part; m.Notification = new FirebaseNotification { Title = n["title"] as string, Body = n["body"] as string }; }
			if (json.TryGetValue("data", out part)) m.Data = ((Dictionary<string, object>)part).ToDictionary(p => p.Key, p => p.Value as string);
			return m;
		}
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add
			{
				_token += value;
				if (_tokenSent) return;
				_tokenSent = true;
				PluginHost.Post(() => _token?.Invoke(null, new TokenReceivedEventArgs(Token)));
			}
			remove { _token -= value; }
		}
	}
}
