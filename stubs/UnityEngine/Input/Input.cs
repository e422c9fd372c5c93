// Stands in for the Unity engine: Input (keys, buttons, axes, touches, accelerometer). No device is read; tests and the host set the state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, A = 97, D = 100, S = 115, W = 119 }

	public enum TouchPhase { Began, Moved, Ended = 3 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// Held keys/buttons by Unity name ("escape", "a", "Fire1"), with the frame each went down or up.
		static readonly Dictionary<string, int> _down = new Dictionary<string, int>(), _up = new Dictionary<string, int>();
		static readonly HashSet<string> _held = new HashSet<string>();
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		static Touch[] _touches = new Touch[0];

		static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }

		// Stand-in only: presses or releases a key (or button); GetKeyDown/Up see it during the frame it happens in (the next one between frames).
		public static void SetKey(KeyCode key, bool pressed) { SetButton(Name(key), pressed); }
		public static void SetButton(string name, bool pressed)
		{
			int frame = Host.inFrame ? Time.frameCount : Time.frameCount + 1;
			if (pressed && _held.Add(name)) _down[name] = frame;
			else if (!pressed && _held.Remove(name)) _up[name] = frame;
		}
		public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }
		public static void SetAcceleration(Vector3 value) { acceleration = value; }
		static Input() { Host.Resetting += Clear; }
		// Host.Reset releases everything.
		static void Clear() { _down.Clear(); _up.Clear(); _held.Clear(); _axes.Clear(); _touches = new Touch[0]; acceleration = Vector3.zero; }

		static bool At(Dictionary<string, int> frames, string name) { int f; return frames.TryGetValue(name, out f) && f == Time.frameCount; }

		public static bool GetKey(KeyCode key) { return _held.Contains(Name(key)); }
		public static bool GetKey(string name) { return _held.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return At(_down, Name(key)); }
		public static bool GetKeyUp(KeyCode key) { return At(_up, Name(key)); }
		public static bool GetButton(string buttonName) { return _held.Contains(buttonName); }
		public static float GetAxis(string axisName) { float v; return _axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static Vector3 acceleration { get; private set; }
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }
	}
}
