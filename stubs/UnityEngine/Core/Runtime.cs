// Stands in for the Unity engine's runtime services (Time, Random, Debug, Application, Screen, SystemInfo, attributes, enums).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		/// <summary>
		/// Only a one-type constructor exists here, unlike Unity, which also takes two or three
		/// component types.
		/// </summary>
		public RequireComponent(Type t) { m_Type0 = t; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}
	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public sealed class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Time
	{
		internal static double time_, unscaled, fixedTime_;   // doubles, as the engine keeps them: a paused tiny timeScale's steps still add up
		internal static float delta, timeScale_ = 1;
		internal static bool inFixed;
		internal static int frames;
		public static float deltaTime => inFixed ? fixedDeltaTime : delta;
		public static float unscaledDeltaTime => Host.FrameDelta;
		public static float unscaledTime => (float)unscaled;
		public static float realtimeSinceStartup => (float)unscaled;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount => frames;
		public static float timeScale { get { return timeScale_; } set { timeScale_ = Math.Max(0, value); } }
		internal static void Reset() { time_ = unscaled = fixedTime_ = 0; delta = 0; timeScale_ = 1; frames = 0; fixedDeltaTime = 0.02f; inFixed = false; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int Range(int min, int max) => min >= max ? min : rng.Next(min, max);
		/// <summary>
		/// Because NextDouble stays below 1, max itself is never returned here, while Unity's float
		/// Range includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	public static class Debug
	{
		static void Write(string kind, object m)
		{
			string s = kind + (m == null ? "Null" : m.ToString());
			Console.WriteLine(s);
		}
		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
		public static void LogException(Exception e) => Write("Exception: ", e);
		/// <summary>
		/// Nothing is drawn in this stub; Unity draws the ray as a line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application
	{
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
		public static string dataPath => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
		/// <summary>
		/// This is fixed at Android here, while Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string bundleIdentifier { get; set; } = "com.game.standin";
		/// <summary>
		/// No browser is opened here; the URL is only logged and recorded, while Unity hands it to
		/// the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); Host.OpenedUrls.Add(url); }
		/// <summary>
		/// The process keeps running after this call; only a flag is set, the quit callbacks run
		/// and prefs are saved, while a Unity player actually exits.
		/// </summary>
		public static void Quit()
		{
			Host.QuitRequested = true;
			foreach (var b in Host.LiveBehaviours()) Host.Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}
		// A 1x1 blank PNG.
		static readonly byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
		/// <summary>
		/// The fixed image above is written at once instead of the screen, whereas Unity captures
		/// the rendered frame at the end of the frame.
		/// </summary>
		public static void CaptureScreenshot(string filename)
		{
			string p = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(p));
			File.WriteAllBytes(p, png);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These screen values are settable here and stay fixed at these defaults until set, while
		/// Unity's Screen.width and height are read-only and report the real display.
		/// </summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get; set; } = "StandIn Android";
	}

	// Real key/value store kept in a file under Application.persistentDataPath.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data = new Dictionary<string, object>();
		static bool dirty;
		static PlayerPrefs() { Load(); }
		internal static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
		internal static void Load()
		{
			data.Clear(); dirty = false;
			if (!File.Exists(FilePath)) return;
			foreach (var line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split('\t'); if (p.Length != 3) continue;
				string k = Unesc(p[1]), v = Unesc(p[2]);
				data[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
			}
		}
		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unesc(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
				else sb.Append(s[i]);
			return sb.ToString();
		}
		public static void Save()
		{
			if (!dirty) return;
			Directory.CreateDirectory(Application.persistentDataPath);
			var lines = new List<string>();
			foreach (var kv in data)
				lines.Add((kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Esc(kv.Key) + "\t" +
					Esc(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString()));
			File.WriteAllLines(FilePath, lines);
			dirty = false;
		}
		static void Set(string key, object v) { data[key] = v; dirty = true; }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void DeleteAll() { data.Clear(); dirty = true; }
	}
}
