// Stands in for Fabric Crashlytics (Fabric.Crashlytics): the test crash and the non-fatal report of the debug panel.
using System;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void Crash() { throw new InvalidOperationException("Crashlytics.Crash(): a test crash"); }
		public static void ThrowNonFatal()
		{
			UnityEngine.Debug.LogException(new Exception("Crashlytics.ThrowNonFatal(): a test non-fatal report"));
		}
	}
}
