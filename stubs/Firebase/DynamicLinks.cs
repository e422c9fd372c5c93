// Stands in for the Firebase Unity SDK dynamic links (Firebase.DynamicLinks): long links built from their components, short links kept against them (also in a folder, for other starts), links a test or the start opens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.DynamicLinks
{
	public enum DynamicLinkPathLength { Unguessable = 1 }

	public class AndroidParameters
	{
		public AndroidParameters(string packageName) { }
	}

	public class DynamicLinkComponents
	{
		public DynamicLinkComponents(Uri link, string domainUriPrefix) { Link = link; DomainUriPrefix = domainUriPrefix; }
		public Uri Link { get; private set; }
		public string DomainUriPrefix { get; private set; }
		public AndroidParameters AndroidParameters { get; set; }
	}

	public class DynamicLinkOptions { public DynamicLinkPathLength PathLength { get; set; } }

	public class ShortDynamicLink
	{
		public Uri Url { get; internal set; }
	}

	public class ReceivedDynamicLink { public Uri Url { get; internal set; } }

	public class ReceivedDynamicLinkEventArgs : EventArgs { public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; } }

	public static class DynamicLinks
	{
		// Kept: each short link made, with the long link and the deep link behind it.
		public static readonly Dictionary<Uri, DynamicLinkComponents> ShortLinks = new Dictionary<Uri, DynamicLinkComponents>();
		// Setting: a folder where the short links are also written (short link, then its deep link, a line each), so that
		// another start opens them; null: kept in memory only.
		public static string Folder;
		static readonly Random _random = new Random();

		static DynamicLinks() { PluginHost.OnReset(() => { ShortLinks.Clear(); DynamicLinkReceived = null; }); }

		public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;

		public static Task<ShortDynamicLink> GetShortLinkAsync(DynamicLinkComponents components, DynamicLinkOptions options)
		{
			const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			int length = options.PathLength == DynamicLinkPathLength.Unguessable ? 17 : 4;
			string path;
			lock (_random) path = new string(Enumerable.Range(0, length).Select(i => chars[_random.Next(chars.Length)]).ToArray());
			var url = new Uri("https://" + components.DomainUriPrefix + "/" + path);
			lock (ShortLinks) ShortLinks[url] = components;
			if (Folder != null) File.AppendAllText(Path.Combine(Folder, "dynamic-links.txt"), url + " " + components.Link + "\n");
			return Task.FromResult(new ShortDynamicLink { Url = url });
		}

		// The game is opened by a link (a test's own call): a short link made here leads to its deep link; any other link is the deep link itself.
		public static void Open(Uri link)
		{
			DynamicLinkComponents c;
			var deep = ShortLinks.TryGetValue(link, out c) ? c.Link : link;
			string file = Folder == null ? null : Path.Combine(Folder, "dynamic-links.txt");
			if (c == null && File.Exists(file))
				foreach (var l in File.ReadAllLines(file)) if (l.StartsWith(link + " ")) deep = new Uri(l.Substring(l.IndexOf(' ') + 1));
			PluginHost.Post(() => DynamicLinkReceived?.Invoke(null, new ReceivedDynamicLinkEventArgs { ReceivedDynamicLink = new ReceivedDynamicLink { Url = deep } }));
		}
	}
}
