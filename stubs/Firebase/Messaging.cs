// Stands in for the Firebase Unity SDK cloud messaging (Firebase.Messaging): a registration token for the device; no message arrives here.
using System;
using System.Collections.Generic;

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
		static EventHandler<TokenReceivedEventArgs> _token;
		static bool _tokenSent;

		static FirebaseMessaging() { PluginHost.OnReset(() => { Token = "stand-in-device-" + Guid.NewGuid().ToString("N"); _token = null; MessageReceived = null; _tokenSent = false; }); }

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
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
