/*
 * Routes game events through a shared table keyed by EventID that holds one combined delegate per
 * id. SubscribeTo adds a callback to an id's chain, UnsubscribeFrom removes one, and each Raise
 * overload looks the chain up and invokes it with up to three arguments. Every callback on one id
 * must use the same type arguments, because each call casts the stored delegate to its own
 * Callback type.
 */
using System;

public enum EventID
{
    OnEnableDisablePlayer,
    OnChangeJumpString,
    OnOpenMenu,
    OnEndGame
}

public static partial class EventManager
{
    public static void SubscribeTo<T1, T2, T3>(EventID id, Callback<T1, T2, T3> callback)
    {
        // The first subscriber finds no key, so a null entry is added first; combining null with
        // the callback yields just the callback.
        if (!m_Events.ContainsKey(id))
        {
            m_Events.Add(id, null);
        }
        m_Events[id] = (Callback<T1, T2, T3>)m_Events[id] + callback;
    }

    /// <summary>
    /// Throws KeyNotFoundException if nobody ever subscribed to this id; removing the last callback
    /// leaves null under the key rather than removing it.
    /// </summary>
    public static void UnsubscribeFrom<T1, T2, T3>(EventID id, Callback<T1, T2, T3> callback)
    {
        m_Events[id] = (Callback<T1, T2, T3>)m_Events[id] - callback;
    }

    /// <summary>
    /// This overload takes no id and always looks up OnEnableDisablePlayer.
    /// </summary>
    public static void Raise()
    {
        Delegate d;

        bool found = m_Events.TryGetValue(EventID.OnEnableDisablePlayer, out d);
        if (found)
        {
            Callback callback = (Callback)d;

            if (callback != null)
            {
                callback();
            }
        }
    }

    public static void Raise<T1>(EventID id, T1 param1)
    {
        Delegate d;

        // An id with no entry, or one whose callbacks were all removed and left null, raises
        // nothing and does not throw.
        bool found = m_Events.TryGetValue(id, out d);
        if (found)
        {
            Callback<T1> callback = (Callback<T1>)d;

            if (callback != null)
            {
                callback(param1);
            }
        }
    }

    public static void Raise<T1, T2>(EventID id, T1 param1, T2 param2)
    {
        Delegate d;

        bool found = m_Events.TryGetValue(id, out d);
        if (found)
        {
            Callback<T1, T2> callback = (Callback<T1, T2>)d;

            if (callback != null)
            {
                callback(param1, param2);
            }
        }
    }

    public static void Raise<T1, T2, T3>(EventID id, T1 param1, T2 param2, T3 param3)
    {
        Delegate d;

        bool found = m_Events.TryGetValue(id, out d);
        if (found)
        {
            Callback<T1, T2, T3> callback = (Callback<T1, T2, T3>)d;

            if (callback != null)
            {
                callback(param1, param2, param3);
            }
        }
    }
}
