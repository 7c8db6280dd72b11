/*
 * Routes values to subscribers by event key. Subscribe creates a ShellEvent for a key on first use
 * and adds the delegate to it. Notify, Unsubscribe and UnsubscribeAll act only on keys already
 * present and do nothing for any other key.
 */
using System;
using System.Collections.Generic;
using GalbeVia;

public class Buffer : IBuffer
{
    private readonly Dictionary<keyEvents, ShellEvent> Events;

    public Buffer()
    {
        Events = new Dictionary<keyEvents, ShellEvent>();
    }

    public void Notify(keyEvents key, object value)
    {
        // A key nobody subscribed to has no ShellEvent, so the value is dropped.
        if(Events.TryGetValue(key, out ShellEvent shellEvent))
            shellEvent.NotifyAll(value);
    }

    public void Subscribe(keyEvents key, Delegate delegeteChanged)
    {
        if(!Events.TryGetValue(key, out ShellEvent shellEvent))
        {
            AddEvent(key);
            shellEvent = Events[key];
        }
        
        shellEvent.AddSubscribe(delegeteChanged);
    }

    public void Subscribe(keyEvents key, MethodContainer delegeteChanged)
    {
        // Forwards to the Delegate overload so both share one registration path.
        Subscribe(key, (Delegate)delegeteChanged);
    }

    public void UnsubscribeAll(keyEvents key)
    {
        if(Events.TryGetValue(key, out ShellEvent shellEvent))
            shellEvent.DelAllSubscribe();
    }

    public void Unsubscribe(keyEvents key, ref Delegate deleteChange)
    {
        if (Events.TryGetValue(key, out ShellEvent shellEvent))
            shellEvent.DelSubscribe(deleteChange);
    }

    private void AddEvent(keyEvents newKey)
    {
        Events.Add(newKey, new ShellEvent(newKey));
    }
}
