using System;
using System.Collections.Generic;

public class Events
{
    /// <summary>
    /// Created lazily on first access and not tied to any scene.
    /// </summary>
    static Events instanceInternal = null;

    private Dictionary<Type, EventDelegate> delegates = new Dictionary<Type, EventDelegate>();
    /// <summary>
    /// Maps each caller's delegate to its wrapper so RemoveListener can detach that exact wrapper.
    /// </summary>
    private Dictionary<Delegate, EventDelegate> delegateLookup = new Dictionary<Delegate, EventDelegate>();


    public static Events Instance
    {
        get
        {
            if (instanceInternal == null)
            {
                instanceInternal = new Events();
            }

            return instanceInternal;
        }
    }

    public delegate void EventDelegate<in T>(T e) where T : GameEvent;
    private delegate void EventDelegate(GameEvent e);

    /// <summary>
    /// Use this method to add a listener to a specific event.
    /// </summary>
    /// <param name="del">The delegate that you have declared where you want to play something (usually private).</param>
    /// <typeparam name="T">The GameEvent event you want to listen to.</typeparam>
    public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        // early-out if we've already registered this delegate
        if (delegateLookup.ContainsKey(del))
            return;

        // create a new non-generic delegate which calls our generic one
        // this is the delegate we actually invoke (we just store the generic one)
        EventDelegate internalDelegate = (e) => del((T)e);
        // Delegates to the same method and target compare equal, so subscribing the same handler
        // twice is ignored.
        delegateLookup[del] = internalDelegate;

        EventDelegate tempDel;
        if (delegates.TryGetValue(typeof(T), out tempDel))
        {
            // Combining keeps the earlier listeners, which run in subscription order.
            delegates[typeof(T)] = tempDel += internalDelegate;
        }
        else
        {
            delegates[typeof(T)] = internalDelegate;
        }
    }

    /// <summary>
    /// Removes a listener from an event. This is generally done OnDisable (and only if you're sure you need to), though it isn't strictly necessary.
    /// </summary>
    /// <param name="del">The delegate you used to subscribe.</param>
    /// <typeparam name="T">The GameEvent type to unsubscribe from.</typeparam>
    public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        EventDelegate internalDelegate;
        // Unknown delegates are skipped, so a second removal does nothing.
        if (delegateLookup.TryGetValue(del, out internalDelegate))
        {
            EventDelegate tempDel;
            if (delegates.TryGetValue(typeof(T), out tempDel))
            {
                tempDel -= internalDelegate;
                // An empty type is dropped so Raise never invokes a null delegate.
                if (tempDel == null)
                {
                    delegates.Remove(typeof(T));
                }
                else
                {
                    delegates[typeof(T)] = tempDel;
                }
            }

            delegateLookup.Remove(del);
        }
    }

    public void Raise(GameEvent e)
    {
        EventDelegate del;
        // Subclass events do not reach listeners registered for a base type.
        if (delegates.TryGetValue(e.GetType(), out del))
        {
            // Listeners run synchronously, and an exception in one stops the rest.
            del.Invoke(e);
        }
    }
}
