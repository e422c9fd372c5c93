using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Core shared by Messenger, Messenger&lt;T&gt; and Messenger&lt;T,U&gt;: one combined delegate per event
/// name. Every listener of an event must have the same delegate type; adding, removing or
/// broadcasting with another signature is refused with an exception.
/// </summary>
public static class MessengerInternal
{
	public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	/// <summary>
	/// The game broadcasts messages that nobody may be listening to (buydriver, loadgame, or any
	/// message outside the race scene), so by default a broadcast without listeners does nothing.
	/// </summary>
	public static readonly MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

	public static void AddListener(string eventType, Delegate callback)
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		if (d != null && d.GetType() != callback.GetType())
		{
			throw new ListenerException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}", eventType, d.GetType().Name, callback.GetType().Name));
		}
		eventTable[eventType] = Delegate.Combine(d, callback);
	}

	/// <summary>
	/// Removing from an event nobody listens to does nothing; the entry is dropped with its last
	/// listener, so a REQUIRE_LISTENER broadcast fails again afterwards.
	/// </summary>
	public static void RemoveListener(string eventType, Delegate handler)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
			return;
		if (d.GetType() != handler.GetType())
		{
			throw new ListenerException(string.Format("Attempting to remove listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}", eventType, d.GetType().Name, handler.GetType().Name));
		}
		d = Delegate.Remove(d, handler);
		if (d == null)
			eventTable.Remove(eventType);
		else
			eventTable[eventType] = d;
	}

	public static void OnBroadcasting(string eventType, MessengerMode mode)
	{
		if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
		{
			throw new BroadcastException(string.Format("Broadcasting message {0} but no listener found.", eventType));
		}
	}

	/// <summary>
	/// The listeners of the event as T, in the order they were added; empty when there are none.
	/// </summary>
	public static T[] GetInvocationList<T>(string eventType)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
			return new T[0];
		if (!(d is T))
		{
			throw new BroadcastException(string.Format("Broadcasting message {0} with signature {1} but listeners have signature {2}.", eventType, typeof(T).Name, d.GetType().Name));
		}
		return d.GetInvocationList().Cast<T>().ToArray();
	}

	public class BroadcastException : Exception
	{
		public BroadcastException(string msg) : base(msg) { }
	}

	public class ListenerException : Exception
	{
		public ListenerException(string msg) : base(msg) { }
	}
}
