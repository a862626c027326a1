// Stand-in for the third-party Messenger event bus that MessengerHelper.cs belongs to (no registry
// serves it): listeners by event name with 0, 1 or 2 arguments; a broadcast with no listener, or
// with another signature than its listener's, throws Messenger.BroadcastException.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

public static class Messenger
{
    static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public class BroadcastException : Exception
    {
        public BroadcastException(string msg) : base(msg) { }
    }

    public class ListenerException : Exception
    {
        public ListenerException(string msg) : base(msg) { }
    }

    static void Add(string eventType, Delegate listener)
    {
        lock (eventTable)
        {
            eventTable.TryGetValue(eventType, out Delegate d);
            if (d != null && d.GetType() != listener.GetType())
                throw new ListenerException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}", eventType, d.GetType().Name, listener.GetType().Name));
            eventTable[eventType] = Delegate.Combine(d, listener);
        }
    }

    static void Remove(string eventType, Delegate listener)
    {
        lock (eventTable)
        {
            // An event that has no listeners is skipped quietly here, whereas the Messenger throws
            // a ListenerException when a listener is removed for an event type it doesn't know.
            if (!eventTable.TryGetValue(eventType, out Delegate d)) return;
            d = Delegate.Remove(d, listener);
            if (d == null) eventTable.Remove(eventType); else eventTable[eventType] = d;
        }
    }

    static T Get<T>(string eventType) where T : Delegate
    {
        Delegate d;
        lock (eventTable) eventTable.TryGetValue(eventType, out d);
        if (d == null) throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but no listener found.", eventType));
        if (!(d is T t)) throw new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventType));
        return t;
    }

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
    public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }

    public static void Broadcast(string eventType) { Get<Callback>(eventType)(); }
    public static void Broadcast<T>(string eventType, T arg1) { Get<Callback<T>>(eventType)(arg1); }
    public static void Broadcast<T, U>(string eventType, T arg1, U arg2) { Get<Callback<T, U>>(eventType)(arg1, arg2); }

    public static void Cleanup() { lock (eventTable) eventTable.Clear(); }
}
