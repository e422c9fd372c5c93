// Stands in for the native Android class com.bridadex.BxShare (the system share sheet), reached through AndroidJavaClass.
using System.Collections.Generic;

namespace com.bridadex
{
	public static class BxShare
	{
		// Kept: every share as { subject, message }.
		public static readonly List<string[]> Shares = new List<string[]>();

		static BxShare() { PluginHost.OnReset(() => Shares.Clear()); }

		public static void Initialize(object activity) { }
		public static void Share(string subject, string message) { Shares.Add(new[] { subject, message }); UnityEngine.Debug.Log("Share sheet: " + subject + ": " + message); }   // the sheet shows the text
	}
}
