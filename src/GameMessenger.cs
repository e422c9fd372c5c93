/*
 * String-keyed event bus: Messenger, Messenger<T> and Messenger<T, U> add, remove and broadcast
 * listeners taking zero, one or two arguments, with storage handled by MessengerInternal. A
 * broadcast calls OnBroadcasting with a mode, fetches the invocation list for the delegate type
 * and calls each listener in turn; overloads with returnCall run Func listeners and pass each
 * result to the callback. GameMessenger wraps the int and no-argument forms with GameMessageType
 * keys, using the enum value's name as the string key.
 */
using UnityEngine;
using System;
using System.Linq;

public static class Messenger
{
    public static void AddListener(string eventType, Action handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void AddListener<TReturn>(string eventType, Func<TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<TReturn>(string eventType, Func<TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType)
    {
        // Overloads without a mode use MessengerInternal.DEFAULT_MODE.
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall)
    {
        Broadcast(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var delegates = MessengerInternal.GetInvocationList<Action>(eventType);
        // If the list comes back null, nothing is called.
        if (delegates != null)
        {
            foreach (var del in delegates)
                del();
        }
    }

    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var delegates = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType);

        // Select is lazy, so each listener runs just before its result goes to returnCall, in list
        // order.
        foreach (var ret in delegates.Select(del => del()).Cast<TReturn>())
        {
            returnCall(ret);
        }
    }
}

public static class Messenger<T>
{
    public static void AddListener(string eventType, Action<T> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void AddListener<TReturn>(string eventType, Func<T, TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<TReturn>(string eventType, Func<T, TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall)
    {
        Broadcast(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var delegates = MessengerInternal.GetInvocationList<Action<T>>(eventType);
        // Every listener receives the same arg1, in list order.
        foreach (var del in delegates)
        {
            del(arg1);
        }
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var delegates = MessengerInternal.GetInvocationList<Func<T, TReturn>>(eventType);
        // As in the parameterless form, each listener runs lazily with arg1 and its result goes
        // straight to returnCall.
        foreach (var ret in delegates.Select(del => del(arg1)).Cast<TReturn>())
        {
            returnCall(ret);
        }
    }
}

public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Action<T, U> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void AddListener<TReturn>(string eventType, Func<T, U, TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T, U> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<TReturn>(string eventType, Func<T, U, TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall)
    {
        Broadcast(eventType, arg1, arg2, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var delegates = MessengerInternal.GetInvocationList<Action<T, U>>(eventType);
        foreach (var del in delegates)
        {
            // Both arguments go unchanged to every listener.
            del(arg1, arg2);
        }
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        var delegates = MessengerInternal.GetInvocationList<Func<T, U, TReturn>>(eventType);
        // Each Func gets both arguments, and its result is handed to returnCall before the next
        // one runs.
        foreach (var ret in delegates.Select(del => del(arg1, arg2)).Cast<TReturn>())
        {
            returnCall(ret);
        }
    }
}




//Clase que implementa mensajes en todo el juego y controla todos los que hay.

public static class GameMessenger
{
	//Anyade un listener para el mensaje. La clase que quiera escucharlo tiene que llamarse a este metodo
	//Cuando termine debe eliminar el listener en su OnDestroy
	public static void AddListener(GameMessageType type, Action<int> action) {
		// The string key is the enum value's name, so a listener and a broadcaster meet only on
		// the same GameMessageType and the same delegate shape.
		Messenger<int>.AddListener (type.ToString(), action);
	}
	public static void AddListener(GameMessageType type, Action action)	{
		Messenger.AddListener (type.ToString(), action);
	}
	/// <summary>
	/// A plain Action&lt;int&gt; resolves to the int overload above; both reach
	/// Messenger&lt;int&gt;.
	/// </summary>
	public static void AddListener<T>(GameMessageType type, Action<T> action) {
		Messenger<T>.AddListener (type.ToString(), action);
	}
    /// <summary>
    /// Removal needs a delegate equal to the one added; method-group delegates for the same
    /// instance and method compare equal, as in BikeNitro.OnDestroy.
    /// </summary>
    public static void RemoveListener(GameMessageType type, Action<int> action) {
		Messenger<int>.RemoveListener (type.ToString(), action);
	}
	public static void RemoveListener(GameMessageType type, Action action) {
		Messenger.RemoveListener (type.ToString(), action);
	}
	public static void RemoveListener<T>(GameMessageType type, Action<T> action) {
		Messenger<T>.RemoveListener (type.ToString(), action);
	}
    /// <summary>
    /// Only int payloads and no payload can be broadcast here; listeners of another T need
    /// Messenger&lt;T&gt;.Broadcast directly.
    /// </summary>
    public static void Broadcast(GameMessageType type, int i) {
		Messenger<int>.Broadcast (type.ToString(), i);
	}
	public static void Broadcast(GameMessageType type) {
		// Reaches only the parameterless Action listeners added under this key.
		Messenger.Broadcast (type.ToString());
	}
}
