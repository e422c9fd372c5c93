// Stands in for the Unity engine's Resources and TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		internal TextAsset(byte[] data) { text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
		public string text { get; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly string[] exts = { "txt", "json", "xml", "bytes", "csv" };
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (var e in exts)
				{
					string f = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + "." + e);
					if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
				}
			if (Match(Host.ResourceResolver?.Invoke(path), type) is Object s) return s;
			return Host.IsArt(type) ? Host.Blank(type, Path.GetFileName(path)) : null;
		}
		static Object Match(Object o, Type type)
		{
			if (!o) return null;
			if (type.IsInstanceOfType(o)) return o;
			return o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
		}
		/// <summary>
		/// The body is empty, so the asset stays loaded, whereas Unity unloads it from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
	}
}
