// Stands in for the Facebook SDK for Unity (Facebook.Unity): init, login of a local user from settings, Graph API answered from those settings, share and app requests kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult { string Error { get; } string RawResult { get; } bool Cancelled { get; } IDictionary<string, object> ResultDictionary { get; } }
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { Texture2D Texture { get; } }
	public interface IShareResult : IResult { string PostId { get; } }
	public interface IAppRequestResult : IResult { }

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public List<string> Permissions { get; internal set; }
	}

	public static class Utilities
	{
		public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
		{
			object o;
			if (dictionary != null && dictionary.TryGetValue(key, out o) && o is T) { value = (T)o; return true; }
			value = default(T);
			return false;
		}
	}

	public static class FB
	{
		// Settings: the local user who logs in and their friends (id -> name).
		public static string UserId, UserName;
		public static bool LoginSucceeds;
		public static readonly Dictionary<string, string> Friends = new Dictionary<string, string>();
		static int _ids;

		static FB()
		{
			PluginHost.OnReset(() =>
			{
				UserId = "10000000001"; UserName = "Player"; LoginSucceeds = true; Friends.Clear();
				IsInitialized = false; AccessToken.CurrentAccessToken = null;
			});
		}

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
		{
			// onHideUnity is never called here, though the SDK calls it when its dialogs cover the
			// game, and authResponse is ignored.
			PluginHost.Post(() => { IsInitialized = true; onInitComplete?.Invoke(); });
		}

		/// <summary>
		/// Empty here, while the SDK logs an app activation event.
		/// </summary>
		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { LogIn(permissions, callback); }
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { LogIn(permissions, callback); }
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			// No login dialog opens. Read and publish permissions are granted alike and added to
			// those already held. A failed login comes back as Cancelled, not with an Error.
			PluginHost.Post(() =>
			{
				if (LoginSucceeds)
				{
					var granted = IsLoggedIn ? AccessToken.CurrentAccessToken.Permissions : new List<string>();
					AccessToken.CurrentAccessToken = new AccessToken { UserId = UserId, Permissions = granted.Union(permissions).ToList() };
				}
				var r = LoginSucceeds ? new Result(new Dictionary<string, object> { { "user_id", UserId } }) : new Result(null) { Cancelled = true };
				r.AccessToken = AccessToken.CurrentAccessToken;
				callback?.Invoke(r);
			});
		}

		public static void LogOut() { AccessToken.CurrentAccessToken = null; }

		// formData is a Dictionary<string, string> or a WWWForm, as the caller sends it.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, object formData = null)
		{
			// The query string is dropped, so fields, picture size and other parameters have no
			// effect, unlike the Graph API.
			var r = Graph(query.TrimStart('/').Split('?')[0].Split('/'), method);
			PluginHost.Post(() => callback?.Invoke(r));
		}

		static Result Graph(string[] path, HttpMethod method)
		{
			if (!IsLoggedIn) return new Result(null) { Error = "An active access token must be used to query information about the current user." };
			string id = path[0] == "me" ? UserId : path[0];
			string edge = path.Length > 1 ? path[1] : string.Empty;
			if (method != HttpMethod.GET)
				return new Result(edge == "apprequests" ? new Dictionary<string, object> { { "request", (++_ids).ToString() } }
					: new Dictionary<string, object> { { "id", id + "_" + (++_ids) }, { "success", true } });
			if (edge == "friends")
				return new Result(new Dictionary<string, object> { { "data", Friends.Select(f => (object)new Dictionary<string, object> { { "id", f.Key }, { "name", f.Value } }).ToList() } });
			if (edge == "apprequests") return new Result(new Dictionary<string, object> { { "data", new List<object>() } });
			string name = id == UserId ? UserName : Friends.ContainsKey(id) ? Friends[id] : null;
			if (name == null) return new Result(null) { Error = "Unsupported get request. Object with ID '" + id + "' does not exist." };
			if (edge == "picture") return new Result(new Dictionary<string, object>()) { Texture = new Texture2D(128, 128) };
			return new Result(new Dictionary<string, object> { { "id", id }, { "name", name } });
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			// No share dialog opens, and the link, title and picture are ignored; every share
			// succeeds.
			var r = new Result(new Dictionary<string, object> { { "postId", UserId + "_" + (++_ids) } });
			PluginHost.Post(() => callback?.Invoke(r));
		}

		public static void AppRequest(string message, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			// No request dialog opens and every argument is ignored; the result holds only a
			// request id.
			var r = new Result(new Dictionary<string, object> { { "request", (++_ids).ToString() } });
			PluginHost.Post(() => callback?.Invoke(r));
		}
	}

	class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
	{
		public Result(IDictionary<string, object> values) { ResultDictionary = values; }
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; }
		public AccessToken AccessToken { get; set; }
		public Texture2D Texture { get; set; }
		public string PostId { get { object id; return ResultDictionary != null && ResultDictionary.TryGetValue("postId", out id) ? (string)id : null; } }
		public string RawResult { get { return Error != null ? "{\"error\":\"" + Error + "\"}" : Json(ResultDictionary); } }

		static string Json(object o)
		{
			var d = o as IDictionary<string, object>;
			if (d != null) return "{" + string.Join(",", d.Select(p => "\"" + p.Key + "\":" + Json(p.Value))) + "}";
			var l = o as IList;
			if (l != null) return "[" + string.Join(",", l.Cast<object>().Select(Json)) + "]";
			return o is bool ? o.ToString().ToLower() : o == null ? "null" : "\"" + o + "\"";
		}
	}
}
