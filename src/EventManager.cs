using System;
using System.Collections.Generic;

/// <summary>
/// Synchronous event bus keyed by GameEvent. Handlers receive the list passed to SendEvent (null
/// when none was given). Dispatch runs over a copy, so a handler may add or remove handlers while
/// an event is being sent.
/// </summary>
public class EventManager
{
    public static readonly EventManager instance = new EventManager();

    private readonly Dictionary<GameEvent, List<Action<List<object>>>> handlers = new Dictionary<GameEvent, List<Action<List<object>>>>();

    /// <summary>
    /// The same handler is kept once per event, so a second AddEvent does not make it run twice.
    /// </summary>
    public void AddEvent(GameEvent gameEvent, Action<List<object>> handler)
    {
        if (handler == null)
        {
            return;
        }
        List<Action<List<object>>> list;
        if (!handlers.TryGetValue(gameEvent, out list))
        {
            list = new List<Action<List<object>>>();
            handlers[gameEvent] = list;
        }
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    public void RemoveEventFunc(GameEvent gameEvent, Action<List<object>> handler)
    {
        List<Action<List<object>>> list;
        if (handlers.TryGetValue(gameEvent, out list))
        {
            list.Remove(handler);
        }
    }

    /// <summary>
    /// Drops every handler of the event, whoever added it.
    /// </summary>
    public void RemoveEventDirectly(GameEvent gameEvent)
    {
        handlers.Remove(gameEvent);
    }

    public void SendEvent(GameEvent gameEvent, List<object> data = null)
    {
        List<Action<List<object>>> list;
        if (!handlers.TryGetValue(gameEvent, out list) || list.Count == 0)
        {
            return;
        }
        foreach (var handler in list.ToArray())
        {
            handler(data);
        }
    }
}
