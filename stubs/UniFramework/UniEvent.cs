// Stand-in for UniFramework.Event: IEventMessage, UniEvent (listeners by message type, SendMessage) and
// EventGroup (a set of listeners removed together).
using System;
using System.Collections.Generic;

namespace UniFramework.Event
{
    public interface IEventMessage { }

    public static class UniEvent
    {
        static readonly Dictionary<Type, List<Action<IEventMessage>>> _listeners = new Dictionary<Type, List<Action<IEventMessage>>>();

        public static void AddListener<TEvent>(Action<IEventMessage> listener) where TEvent : IEventMessage => AddListener(typeof(TEvent), listener);

        public static void AddListener(Type eventType, Action<IEventMessage> listener)
        {
            if (!_listeners.TryGetValue(eventType, out var list)) _listeners[eventType] = list = new List<Action<IEventMessage>>();
            if (!list.Contains(listener)) list.Add(listener);
        }

        public static void RemoveListener<TEvent>(Action<IEventMessage> listener) where TEvent : IEventMessage => RemoveListener(typeof(TEvent), listener);

        public static void RemoveListener(Type eventType, Action<IEventMessage> listener)
        {
            if (_listeners.TryGetValue(eventType, out var list)) list.Remove(listener);
        }

        public static void SendMessage(IEventMessage message)
        {
            if (message == null || !_listeners.TryGetValue(message.GetType(), out var list)) return;
            foreach (var l in list.ToArray()) l(message);
        }

        public static void ClearAll() => _listeners.Clear();
    }

    public class EventGroup
    {
        readonly List<(Type type, Action<IEventMessage> listener)> _cached = new List<(Type, Action<IEventMessage>)>();

        public void AddListener<TEvent>(Action<IEventMessage> listener) where TEvent : IEventMessage
        {
            _cached.Add((typeof(TEvent), listener));
            UniEvent.AddListener<TEvent>(listener);
        }

        public void RemoveAllListener()
        {
            foreach (var (type, listener) in _cached) UniEvent.RemoveListener(type, listener);
            _cached.Clear();
        }
    }
}
