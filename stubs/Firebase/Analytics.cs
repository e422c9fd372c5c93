// Stands in for the Firebase Unity SDK analytics (Firebase.Analytics): events logged and kept while collection is enabled.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		public readonly string Name;
		public readonly object Value;
		public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
		public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
		public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
		public override string ToString() { return Name + "=" + Value; }
	}

	public static class FirebaseAnalytics
	{
		public class Event
		{
			public string Name;
			public Parameter[] Parameters;
			public override string ToString() { return Name + (Parameters.Length > 0 ? " (" + string.Join(", ", Parameters.Select(p => p.ToString())) + ")" : ""); }
		}

		// Kept: every event logged while collection was on.
		public static readonly List<Event> Events = new List<Event>();
		public static bool CollectionEnabled;

		static FirebaseAnalytics() { PluginHost.OnReset(() => { Events.Clear(); CollectionEnabled = true; }); }

		public static void SetAnalyticsCollectionEnabled(bool enabled) { CollectionEnabled = enabled; }
		public static void LogEvent(string name) { LogEvent(name, new Parameter[0]); }
		public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
		/// <summary>
		/// Events are only kept here and written to the Unity log, never sent. Collection turns on
		/// again at every reset, while the SDK keeps the setting across launches.
		/// </summary>
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			if (!CollectionEnabled) return;
			var e = new Event { Name = name, Parameters = parameters };
			lock (Events) Events.Add(e);
			Debug.Log("[Firebase Analytics] " + e);
		}
	}
}
