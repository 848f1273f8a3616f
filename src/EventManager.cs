/*
 * Static event hub mapping each EventID to one multicast delegate of zero, one or two arguments.
 * Subscribers are added without duplicates, and an ID's entry is dropped once its last handler is
 * removed. Triggers call whatever is registered under the ID. Each ID must be used with a single
 * callback signature.
 */
using System.Collections.Generic;
using UnityEngine;

#region Delegates

public static partial class EventManager
{
    /// <summary>
    /// Holds one delegate per ID; a key may briefly map to null between Add and the first combine.
    /// </summary>
    private static Dictionary<EventID, System.Delegate> m_Events = new Dictionary<EventID, System.Delegate>();

    /// <summary>
    /// Three argument counts are served, each with its own SubscribeTo, UnsubscribeFrom and
    /// TriggerEvent overload; the three-argument callback has no matching overloads here.
    /// </summary>
    public delegate void Callback();
    public delegate void Callback<T>(T arg);
    public delegate void Callback<T, K>(T arg1, K arg2);
    public delegate void Callback<T, K, L>(T arg1, K arg2, L arg3);
    #endregion

    


    #region SubscribeUnsubscribeTo Static Functions

    /// <summary>
    /// The key is created with null first so the later combine has an entry to read; null plus a
    /// handler gives just that handler.
    /// </summary>
    public static void SubscribeTo(EventID inEvent, Callback inHandler)
    {
        if (m_Events.ContainsKey(inEvent) == false)
        {
            m_Events.Add(inEvent, null);
        }

        // The hard cast means subscribing with a signature other than the one already stored under
        // this ID throws InvalidCastException.
        if (m_Events[inEvent] != null)
        {
            // Determina la lista di metodi registrati nel Delegate base   Serve per vedere se il metodo inHandler è già stato inserito
            System.Delegate[] invocationList = ((Callback)m_Events[inEvent]).GetInvocationList();

            // Delegate equality matches the same method on the same target, so subscribing one
            // handler twice leaves a single entry.
            for (int i = 0; i < invocationList.Length; i++)
            {
                if (inHandler.Equals(invocationList[i]))
                {
                    return;
                }
            }
        }

        // Casting della lista nel formato Callback
        m_Events[inEvent] = (Callback)m_Events[inEvent] + inHandler;
    }
    
    /// <summary>
    /// Works like the parameterless SubscribeTo but for one-argument callbacks; mixing T types on
    /// one ID fails at the cast.
    /// </summary>
    public static void SubscribeTo<T>(EventID inEvent, Callback<T> inHandler)
    {
        if (m_Events.ContainsKey(inEvent) == false)
        {
            m_Events.Add(inEvent, null);
        }

        if (m_Events[inEvent] != null)
        {
            System.Delegate[] invocationList = ((Callback<T>)m_Events[inEvent]).GetInvocationList();

            for (int i = 0; i < invocationList.Length; i++)
            {
                if (inHandler.Equals(invocationList[i]))
                {
                    return;
                }
            }
        }

        m_Events[inEvent] = (Callback<T>)m_Events[inEvent] + inHandler;
    }
    
    /// <summary>
    /// Same duplicate check and combine for two-argument callbacks.
    /// </summary>
    public static void SubscribeTo<T, K>(EventID inEvent, Callback<T, K> inHandler)
    {
        if (m_Events.ContainsKey(inEvent) == false)
        {
            m_Events.Add(inEvent, null);
        }

        if (m_Events[inEvent] != null)
        {
            System.Delegate[] invocationList = ((Callback<T, K>)m_Events[inEvent]).GetInvocationList();

            for (int i = 0; i < invocationList.Length; i++)
            {
                if (inHandler.Equals(invocationList[i]))
                {
                    return;
                }
            }
        }

        m_Events[inEvent] = (Callback<T, K>)m_Events[inEvent] + inHandler;
    }






    /// <summary>
    /// Removing a handler that isn't registered leaves the delegate unchanged; missing keys are
    /// ignored.
    /// </summary>
    public static void UnsubscribeFrom(EventID inEvent, Callback inHandler)
    {
        if (m_Events.ContainsKey(inEvent))
        {
            m_Events[inEvent] = (Callback)m_Events[inEvent] - inHandler;

            // Dropping an emptied key keeps Exists true only while at least one handler is
            // registered.
            if (m_Events[inEvent] == null)
            {
                m_Events.Remove(inEvent);
            }
        }
    }

    public static void UnsubscribeFrom<T>(EventID inEvent, Callback<T> inHandler)
    {
        if (m_Events.ContainsKey(inEvent))
        {
            m_Events[inEvent] = (Callback<T>)m_Events[inEvent] - inHandler;

            if (m_Events[inEvent] == null)
            {
                m_Events.Remove(inEvent);
            }
        }
    }

    public static void UnsubscribeFrom<T, K>(EventID inEvent, Callback<T, K> inHandler)
    {
        if (m_Events.ContainsKey(inEvent))
        {
            m_Events[inEvent] = (Callback<T, K>)m_Events[inEvent] - inHandler;

            if (m_Events[inEvent] == null)
            {
                m_Events.Remove(inEvent);
            }
        }
    }
    #endregion


    #region TriggerEvent Static Functions

    /// <summary>
    /// The "as" cast yields null for a signature mismatch, so a trigger with the wrong argument
    /// types calls nothing and raises no error.
    /// </summary>
    public static void TriggerEvent(EventID inEvent)
    {
        if (true == m_Events.ContainsKey(inEvent))
        {
            (m_Events[inEvent] as Callback)?.Invoke();
        }
    }

    /// <summary>
    /// The argument reaches every handler in subscription order.
    /// </summary>
    public static void TriggerEvent<T>(EventID inEvent, T arg)
    {
        if (true == m_Events.ContainsKey(inEvent))
        {
            (m_Events[inEvent] as Callback<T>)?.Invoke(arg);
        }
    }

    public static void TriggerEvent<T, K>(EventID inEvent, T arg1, K arg2)
    {
        if (true == m_Events.ContainsKey(inEvent))
        {
            (m_Events[inEvent] as Callback<T, K>)?.Invoke(arg1, arg2);
        }
    }

    /// <summary>
    /// Reports whether the ID currently has at least one subscriber, given the cleanup in
    /// UnsubscribeFrom.
    /// </summary>
    public static bool Exists(EventID inEvent)
    {
        return m_Events.ContainsKey(inEvent);
    }

    #endregion
}
