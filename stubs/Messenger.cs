// Replacement for the outside messaging library: named broadcasts to listeners, with 0, 1 or 2 arguments.
// Written from its callers. In the default mode a broadcast that nobody hears is an error.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

public enum MessengerMode { DONT_REQUIRE_LISTENER, REQUIRE_LISTENER }

public class BroadcastException : Exception { public BroadcastException(string message) : base(message) { } }
public class ListenerException : Exception { public ListenerException(string message) : base(message) { } }

static class MessengerTable
{
	internal static Dictionary<string, Delegate> s_listeners = new Dictionary<string, Delegate>();

	static MessengerTable() { UnityEngine.Host.OnReset += () => s_listeners.Clear(); }

	internal static void Add(string name, Delegate listener)
	{
		Delegate d;
		s_listeners.TryGetValue(name, out d);
		if (d != null && d.GetType() != listener.GetType())
			throw new ListenerException("Listener for \"" + name + "\" has the wrong signature: " + listener.GetType().Name + " where " + d.GetType().Name + " listens");
		s_listeners[name] = Delegate.Combine(d, listener);
	}

	internal static void Remove(string name, Delegate listener)
	{
		Delegate d;
		// A name with no listeners is passed over quietly here, where the messaging library throws
		// a ListenerException when asked to remove a listener for an event type it doesn't know.
		if (!s_listeners.TryGetValue(name, out d)) return;
		d = Delegate.Remove(d, listener);
		if (d == null) s_listeners.Remove(name);
		else s_listeners[name] = d;
	}

	internal static T Get<T>(string name, MessengerMode mode) where T : class
	{
		Delegate d;
		if (!s_listeners.TryGetValue(name, out d))
		{
			if (mode == MessengerMode.REQUIRE_LISTENER) throw new BroadcastException("Broadcasting \"" + name + "\" but no listener hears it");
			return null;
		}
		T callback = d as T;
		if (callback == null) throw new BroadcastException("Broadcasting \"" + name + "\" with arguments its listeners don't take");
		return callback;
	}
}

public static class Messenger
{
	public static void AddListener(string eventType, Callback handler) { MessengerTable.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Callback handler) { MessengerTable.Remove(eventType, handler); }
	public static void Broadcast(string eventType) { Broadcast(eventType, MessengerMode.REQUIRE_LISTENER); }
	public static void Broadcast(string eventType, MessengerMode mode)
	{
		Callback callback = MessengerTable.Get<Callback>(eventType, mode);
		if (callback != null) callback();
	}
}

public static class Messenger<T>
{
	public static void AddListener(string eventType, Callback<T> handler) { MessengerTable.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Callback<T> handler) { MessengerTable.Remove(eventType, handler); }
	public static void Broadcast(string eventType, T arg1) { Broadcast(eventType, arg1, MessengerMode.REQUIRE_LISTENER); }
	public static void Broadcast(string eventType, T arg1, MessengerMode mode)
	{
		Callback<T> callback = MessengerTable.Get<Callback<T>>(eventType, mode);
		if (callback != null) callback(arg1);
	}
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Callback<T, U> handler) { MessengerTable.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Callback<T, U> handler) { MessengerTable.Remove(eventType, handler); }
	public static void Broadcast(string eventType, T arg1, U arg2) { Broadcast(eventType, arg1, arg2, MessengerMode.REQUIRE_LISTENER); }
	public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
	{
		Callback<T, U> callback = MessengerTable.Get<Callback<T, U>>(eventType, mode);
		if (callback != null) callback(arg1, arg2);
	}
}
