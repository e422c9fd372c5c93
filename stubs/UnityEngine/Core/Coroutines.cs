// Stands in for the Unity engine's coroutine yield instructions, AsyncOperation and SceneManagement.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, waitsOutside;
		internal int phase; // 0 after Update, 1 after FixedUpdate, 2 at end of frame
		internal Func<bool> ready;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Action activate;
		Action<AsyncOperation> done;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		internal void Finish() { progress = 1; isDone = true; done?.Invoke(this); }
		// One frame of loading: progress climbs to 0.9, then the scene is activated once allowed.
		internal void Tick()
		{
			if (progress < 0.9f) progress = Math.Min(0.9f, progress + 0.3f);
			else if (allowSceneActivation) { activate?.Invoke(); Finish(); }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static List<string> loaded = new List<string>();
		internal static string active = "";
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		internal static Scene Make(string n) => new Scene { name = n };
		public static Scene GetActiveScene() => Make(active);
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation { activate = () => Load(sceneName, mode) };
			Host.operations.Add(op);
			return op;
		}
		internal static void Load(string n, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var g in Host.objects.ToArray()) if (g.transform.parent_ == null && g.scene != Host.KeptScene) Host.DestroyNow(g);
				loaded.Clear(); active = n;
			}
			if (!loaded.Contains(n)) loaded.Add(n);
			// Unity writes nothing to the log when a scene loads, but this stub logs a line for
			// each load.
			Debug.Log("Scene loaded: " + n + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
			Host.loadingScene = n;
			// A name with no registered builder still loads here as an empty scene and raises
			// sceneLoaded, whereas Unity's LoadSceneAsync logs an error and returns null for a
			// scene that is not in the build.
			try { Host.Build(Host.SceneBuilders.TryGetValue(n, out var b) ? b : null); }
			finally { Host.loadingScene = null; }
			sceneLoaded?.Invoke(Make(n), mode);
		}
		internal static void Reset() { loaded.Clear(); active = ""; sceneLoaded = null; }
	}
}
