/*
 * Builds an HTTP request from a URL and a map of string parameters, and runs it with Unity's WWW
 * inside a coroutine. GET sends the parameters in an escaped query string made by Build, and POST
 * sends them as form fields; either way, the callback receives the finished WWW, failures
 * included.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELMENIX.Util
{
    /// <summary>
    /// Http request.
    /// </summary>
    public class HttpRequest
    {
        // Fields
        private string url;
        // Properties

        public HttpRequest()
        {
            url = string.Empty;
            Parameters = new Dictionary<string, string>();
        }

        public HttpRequest(string url) : this()
        {
            this.url = url;
        }

        public HttpRequest(string url, Dictionary<string, string> parameters) : this(url)
        {
            // Keeps the caller's dictionary itself, so later Parameter calls write into it.
            Parameters = parameters;
        }

        public Dictionary<string, string> Parameters { get; set; }

        public HttpRequest Url(string url)
        {
            this.url = url;
            return this;
        }

        public HttpRequest Parameter(string key, string value)
        {
            // Null or empty values are ignored, so a key can't be cleared or sent blank, and any
            // earlier value for it stays.
            if (!string.IsNullOrEmpty(value))
            {
                Parameters[key] = value;
            }

            return this;
        }

        public string Build()
        {
            string temp_url = url;
            if (Parameters.Count > 0)
            {
                var args = new List<string>();
                foreach (KeyValuePair<string, string> pair in Parameters)
                {
                    // Keys and values are escaped, so player_id "a b" becomes player_id=a%20b.
                    args.Add(string.Format("{0}={1}", Uri.EscapeDataString(pair.Key), Uri.EscapeDataString(pair.Value)));
                }

                temp_url = string.Format("{0}?{1}", url, string.Join("&", args.ToArray()));
            }

            // url must be absolute, otherwise new Uri throws UriFormatException.
            Uri uri = new Uri(temp_url);
            return uri.AbsoluteUri;
        }

        public IEnumerator Get(Action<WWW> callback)
        {
            string url = Build();
            WWW www = new WWW(url);
            yield return www;

            callback(www);
        }

        public IEnumerator Post(Action<WWW> callback)
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> pair in Parameters)
            {
                form.AddField(pair.Key, pair.Value);
            }

            WWW www = new WWW(url, form);
            yield return www;

            callback(www);
        }
    }
}
