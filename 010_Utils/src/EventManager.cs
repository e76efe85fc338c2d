using System;
using System.Collections.Generic;

/// <summary>
/// Global event bus keyed by GlobalEvents. SendEvent calls, in subscription order, every handler
/// subscribed to that event at the moment of sending, passing the optional parameter (the sender,
/// a DropInformation and so on; null when none is given). A handler subscribed twice runs twice;
/// Unsubsribe removes one subscription of an equal delegate (same target and method).
/// </summary>
public static class EventManager
{
	private static readonly Dictionary<GlobalEvents, Action<object>> handlers = new Dictionary<GlobalEvents, Action<object>>();

	public static void Subsribe(GlobalEvents globalEvent, Action<object> handler)
	{
		Action<object> current;
		handlers.TryGetValue(globalEvent, out current);
		handlers[globalEvent] = current + handler;
	}

	public static void Unsubsribe(GlobalEvents globalEvent, Action<object> handler)
	{
		Action<object> current;
		if (handlers.TryGetValue(globalEvent, out current))
		{
			current -= handler;
			if (current == null)
				handlers.Remove(globalEvent);
			else
				handlers[globalEvent] = current;
		}
	}

	public static void SendEvent(GlobalEvents globalEvent, object param = null)
	{
		// Delegates are immutable, so handlers added or removed while sending take effect from the
		// next SendEvent.
		Action<object> current;
		if (handlers.TryGetValue(globalEvent, out current))
			current(param);
	}
}
