// Stands in for Fabric Crashlytics (Fabric.Crashlytics): the test crash and the non-fatal report of the debug panel.
using System;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		// Kept: the non-fatal reports sent.
		public static int NonFatalReports;

		static Crashlytics() { PluginHost.OnReset(() => NonFatalReports = 0); }

		public static void Crash() { throw new InvalidOperationException("Crashlytics.Crash(): a test crash"); }
		public static void ThrowNonFatal()
		{
			NonFatalReports++;
			UnityEngine.Debug.LogException(new Exception("Crashlytics.ThrowNonFatal(): a test non-fatal report"));
		}
	}
}
