// Stands in for the native Android class com.bridadex.analytics.JPBXAnalytics (the game's analytics), reached through AndroidJavaClass.
using System.Collections.Generic;
using System.Linq;

namespace com.bridadex.analytics
{
	public class JPBXAnalytics
	{
		// Kept: every event as "Method(arg, arg...)", in order.
		public static readonly List<string> Events = new List<string>();

		static JPBXAnalytics() { PluginHost.OnReset(() => Events.Clear()); }

		public static JPBXAnalytics createAnalyticsInstance(object activity) { return new JPBXAnalytics(); }

		// Every analytics call (EnterScreen, ButtonPress, ItemBuy, LevelStart...) is an event to keep.
		public void Any(string method, object[] args) { Events.Add(method + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")"); }
	}
}
