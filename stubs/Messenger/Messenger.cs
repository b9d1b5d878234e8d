// Replacement for the community Messenger (outside code no registry serves): named events with
// parameterless listeners, written from the game's callers.
using System;
using System.Collections.Generic;

public delegate void Callback();

public static class Messenger
{
	static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Callback handler)
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d)) return;
		d = Delegate.Remove(d, handler);
		if (d == null) eventTable.Remove(eventType); else eventTable[eventType] = d;
	}

	/// <summary>Calls every listener of the event; an event nobody listens to is logged.</summary>
	public static void Broadcast(string eventType)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d))
		{
			UnityEngine.Debug.LogWarning("Messenger: no listener for " + eventType);
			return;
		}
		((Callback)d)();
	}

	public static void Cleanup() { eventTable.Clear(); }
}
