// Stands in for the NativeShare plugin (the static 7-argument Share of the "unity-native-sharing" plugin): shares kept, and printed as the system share sheet shows them.
using System.Collections.Generic;

public static class NativeShare
{
	public class Shared { public string Body, FilePath; }

	// Kept: every share, in order.
	public static readonly List<Shared> Shares = new List<Shared>();

	static NativeShare() { PluginHost.OnReset(() => Shares.Clear()); }

	public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
	{
		Shares.Add(new Shared { Body = body, FilePath = filePath });
		UnityEngine.Debug.Log("Share sheet: " + body + " [" + filePath + "]");
	}
}
