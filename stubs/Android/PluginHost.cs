// Stands in for the native plugins' threading: what they report back reaches the game on the next frame of the engine stand-in; their kept state starts afresh on Host.Reset.
using System;
using System.Collections.Generic;
using UnityEngine;

static class PluginHost
{
	static readonly List<Action> _due = new List<Action>();
	static readonly List<Action> _resets = new List<Action>();

	static PluginHost()
	{
		Host.Frame += () =>
		{
			Action[] due;
			lock (_due) { due = _due.ToArray(); _due.Clear(); }
			foreach (var a in due)
				try { a(); }
				catch (Exception e) { Host.Report(e); }   // logged with its stack, and the frame goes on, as the engine does
		};
		Host.Resetting += () =>
		{
			lock (_due) _due.Clear();
			foreach (var r in _resets.ToArray()) r();
		};
	}

	// Runs the callback at the start of the next frame (any thread may post).
	internal static void Post(Action callback) { lock (_due) _due.Add(callback); }

	// Sets a stand-in's state to its starting values now and again on every Host.Reset.
	internal static void OnReset(Action clear) { lock (_due) _resets.Add(clear); clear(); }
}
