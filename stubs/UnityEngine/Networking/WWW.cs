// Stands in for the Unity engine: WWW and WWWForm, doing real HTTP (and reading file:// addresses) on a background thread; a coroutine yielding a WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly StringBuilder _body = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (_body.Length > 0) _body.Append('&');
			_body.Append(System.Net.WebUtility.UrlEncode(fieldName)).Append('=').Append(System.Net.WebUtility.UrlEncode(value ?? ""));
		}
		public byte[] data { get { return Encoding.UTF8.GetBytes(_body.ToString()); } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	// GET without a body, POST with one. error stays null on success and is set on failure or HTTP status >= 400 ("404 Not Found").
	public class WWW : CustomYieldInstruction, IDisposable
	{
		volatile bool _done;
		WebRequest _request;
		byte[] _bytes = new byte[0];
		Texture2D _texture;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				_request = WebRequest.Create(url);   // file:// too, as Unity's WWW reads local files
				if (headers != null)
					foreach (var h in headers)
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) _request.ContentType = h.Value;
						else _request.Headers[h.Key] = h.Value;
				if (postData != null) _request.Method = "POST";
			}
			catch (Exception e) { Finish(e.Message); return; }
			new Thread(() => Run(postData)) { IsBackground = true }.Start();
		}

		void Run(byte[] postData)
		{
			string err = null;
			try
			{
				if (postData != null) using (Stream s = _request.GetRequestStream()) s.Write(postData, 0, postData.Length);
				WebResponse response;
				try { response = _request.GetResponse(); }
				catch (WebException we) when (we.Response is HttpWebResponse) { response = we.Response; }
				using (response)
				{
					var ms = new MemoryStream();
					using (Stream rs = response.GetResponseStream()) rs.CopyTo(ms);
					_bytes = ms.ToArray();
					var http = response as HttpWebResponse;
					if (http != null && (int)http.StatusCode >= 400) err = (int)http.StatusCode + " " + http.StatusDescription;
				}
			}
			catch (Exception e) { err = e.Message; }
			Finish(err);
		}

		void Finish(string err) { error = err; _done = true; }

		public override bool keepWaiting { get { return !_done; } }
		public string error { get; private set; }
		public byte[] bytes { get { return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }

		// Width and height come from a PNG header; anything else gives Unity's 8x8 "no image" texture.
		public Texture2D texture
		{
			get
			{
				if (_texture != null) return _texture;
				byte[] b = _bytes;
				bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
				return _texture = png ? new Texture2D(ReadBigEndianInt32(b, 16), ReadBigEndianInt32(b, 20)) : new Texture2D(8, 8);
			}
		}
		static int ReadBigEndianInt32(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

		public void Dispose() { if (!_done && _request != null) _request.Abort(); }
	}
}
