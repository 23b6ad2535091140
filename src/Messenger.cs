/*
 * Messenger, Messenger<T> and Messenger<T, U> are typed fronts over one static dictionary held in
 * Messenger. Add and Remove store handlers as plain Delegate, and each Broadcast asks Get only for
 * those of its own delegate type, then calls them in the order they were registered.
 */
using System;
using System.Collections.Generic;

public delegate void Callback();

public static class _MessengerCallbacks
{
	public delegate void Callback<T>(T arg1);
	public delegate void Callback<T, U>(T arg1, U arg2);
}

/// <summary>
/// Named messages. One listener list per message name serves every argument form; a broadcast calls
/// only the listeners of its own form, so nobody listening (or another form) is silent.
/// </summary>
public static class Messenger
{
	private static Dictionary<string, List<Delegate>> _listeners = new Dictionary<string, List<Delegate>>();

	internal static void Add(string eventType, Delegate handler)
	{
		List<Delegate> list;
		if (!_listeners.TryGetValue(eventType, out list))
		{
			list = new List<Delegate>();
			_listeners.Add(eventType, list);
		}
		// Duplicates are not checked: a handler added twice runs twice per broadcast, and one
		// Remove takes out only one copy.
		list.Add(handler);
	}

	internal static void Remove(string eventType, Delegate handler)
	{
		List<Delegate> list;
		// An unknown name or an absent handler does nothing, and a list that has been emptied
		// stays in the dictionary.
		if (_listeners.TryGetValue(eventType, out list))
		{
			list.Remove(handler);
		}
	}

	/// <summary>
	/// A copy, so listeners may add or remove listeners while the message is delivered.
	/// </summary>
	internal static List<T> Get<T>(string eventType) where T : class
	{
		List<T> result = new List<T>();
		List<Delegate> list;
		if (_listeners.TryGetValue(eventType, out list))
		{
			foreach (Delegate d in list.ToArray())
			{
				// The cast is the filter: a Callback<int> registered under the same name as a
				// Callback<string> gives null here, so Messenger<string>.Broadcast skips it.
				T handler = d as T;
				if (handler != null)
				{
					result.Add(handler);
				}
			}
		}
		return result;
	}

	public static void AddListener(string eventType, Callback handler)
	{
		Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		Remove(eventType, handler);
	}

	public static void Broadcast(string eventType)
	{
		foreach (Callback handler in Get<Callback>(eventType))
		{
			// A handler that throws ends this loop, so the listeners after it miss the message.
			handler();
		}
	}
}

public static class Messenger<T>
{
	public static void AddListener(string eventType, _MessengerCallbacks.Callback<T> handler)
	{
		Messenger.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, _MessengerCallbacks.Callback<T> handler)
	{
		Messenger.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1)
	{
		foreach (_MessengerCallbacks.Callback<T> handler in Messenger.Get<_MessengerCallbacks.Callback<T>>(eventType))
		{
			handler(arg1);
		}
	}
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, _MessengerCallbacks.Callback<T, U> handler)
	{
		Messenger.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, _MessengerCallbacks.Callback<T, U> handler)
	{
		Messenger.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2)
	{
		foreach (_MessengerCallbacks.Callback<T, U> handler in Messenger.Get<_MessengerCallbacks.Callback<T, U>>(eventType))
		{
			handler(arg1, arg2);
		}
	}
}
