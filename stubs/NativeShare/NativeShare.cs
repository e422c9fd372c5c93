// Stands in for the NativeShare plugin (the static 7-argument Share of the "unity-native-sharing" plugin): shares kept instead of the system share sheet.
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
	}
}
