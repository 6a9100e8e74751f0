/*
 * An event bus keyed by type. Each event type maps to a list of (target, handler) pairs. When no
 * target is given, registration records the delegate's Target, which lets UnregisterListenerAll
 * remove everything one object registered. Trigger looks up the compile-time type T, so a listener
 * for a derived type does not hear events raised as a base type. Handlers run in registration
 * order. Parameterless handlers are called without the event value.
 */
using System;
using System.Collections.Generic;

public class EventSystem
{
    private readonly Dictionary<Type, EventData> _eventMap = new Dictionary<Type, EventData>();

    class EventData
    {
        public List<KeyValuePair<object, object>> Handlers;
    }

    public void RegisterListener<T>(Action eventHandler)
    {
        // For a static method the Target is null, so such handlers are grouped under a null
        // target.
        RegisterListener(typeof(T), eventHandler.Target, eventHandler);
    }

    public void RegisterListener<T>(object target, Action eventHandler)
    {
        RegisterListener(typeof(T), target, eventHandler);
    }

    public void RegisterListener<T>(Action<T> eventHandler)
    {
        RegisterListener(typeof(T), eventHandler.Target, eventHandler);
    }

    public void RegisterListener<T>(object target, Action<T> eventHandler)
    {
        RegisterListener(typeof(T), target, eventHandler);
    }

    private void RegisterListener(Type type, object target, object eventHandler)
    {
        EventData eventData;

        if (!_eventMap.TryGetValue(type, out eventData))
        {
            eventData = new EventData();
            eventData.Handlers = new List<KeyValuePair<object, object>>();
            _eventMap.Add(type, eventData);
        }

        // No duplicate check is made; registering the same handler twice makes it run twice per
        // Trigger.
        eventData.Handlers.Add(new KeyValuePair<object, object>(target, eventHandler));
    }

    public void UnregisterListener<T>(Action<T> eventHandler)
    {
        var type = typeof(T);
        EventData eventData;

        if (!_eventMap.TryGetValue(type, out eventData))
        {
            throw new InvalidOperationException("No listener: " + eventHandler);
        }

        // Delegate equality compares target and method, so a fresh delegate from the same method
        // group matches. Every matching entry is removed, and parameterless Action registrations
        // never match here.
        if (eventData.Handlers.RemoveAll(x => x.Value as Action<T> == eventHandler) == 0)
        {
            throw new InvalidOperationException("No listener: " + eventHandler);
        }
    }

    public void UnregisterListenerAll(object target)
    {
        foreach (var x in _eventMap)
        {
            // Key is compared by reference. Lists left empty stay in the map.
            x.Value.Handlers.RemoveAll(t => t.Key == target);
        }
    }

    public void Trigger<T>(T value)
    {
        var type = typeof(T);
        EventData eventData;

        if (!_eventMap.TryGetValue(type, out eventData))
        {
            return;
        }

        // Iterating a copy lets handlers register or unregister during dispatch without breaking
        // the loop; changes take effect on the next Trigger.
        foreach (var pair in eventData.Handlers.ToArray())
        {
            var castEventHandler1 = pair.Value as Action;
            if (castEventHandler1 != null)
            {
                castEventHandler1();
                continue;
            }

            var castEventHandler2 = pair.Value as Action<T>;
            if (castEventHandler2 != null)
            {
                castEventHandler2(value);
            }
        }
    }
}
