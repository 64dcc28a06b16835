/*
 * Extension methods that call each non-null delegate in an ActionDelegate's _actions list, in list
 * order, passing zero to four arguments. InvokeMultiply instead multiplies together the float
 * results of the functions. Every overload returns early on an empty list; otherwise it calls Lock
 * on the ActionDelegate before the loop and Unlock after it.
 */
using System;

public static class ActionDelegateOverride
{
    public static void Invoke(this ActionDelegate<Action> actionDelegate)
    {
        // An empty list returns before Lock, so Lock and Unlock are called only when there is
        // something to iterate.
        if (actionDelegate._actions.Count == 0)
        {
            return;
        }

        actionDelegate.Lock();
        foreach (var action in actionDelegate._actions)
        {
            // Null entries stay in the list but are skipped rather than invoked.
            if (action != null)
            {
                action();
            }
        }
        actionDelegate.Unlock();
    }

    public static void Invoke<T>(this ActionDelegate<Action<T>> actionDelegate, T arg)
    {
        if (actionDelegate._actions.Count == 0)
        {
            return;
        }

        actionDelegate.Lock();
        foreach (var action in actionDelegate._actions)
        {
            if (action != null)
            {
                action(arg);
            }
        }
        actionDelegate.Unlock();
    }

    public static void Invoke<T1, T2>(this ActionDelegate<Action<T1, T2>> actionDelegate, T1 arg1, T2 arg2)
    {
        if (actionDelegate._actions.Count == 0)
        {
            return;
        }

        actionDelegate.Lock();
        foreach (var action in actionDelegate._actions)
        {
            if (action != null)
            {
                action(arg1, arg2);
            }
        }
        actionDelegate.Unlock();
    }

    public static void Invoke<T1, T2, T3>(this ActionDelegate<Action<T1, T2, T3>> actionDelegate, T1 arg1, T2 arg2, T3 arg3)
    {
        if (actionDelegate._actions.Count == 0)
        {
            return;
        }

        actionDelegate.Lock();
        foreach (var action in actionDelegate._actions)
        {
            if (action != null)
            {
                action(arg1, arg2, arg3);
            }
        }
        actionDelegate.Unlock();
    }

    public static void Invoke<T1, T2, T3, T4>(this ActionDelegate<Action<T1, T2, T3, T4>> actionDelegate, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        if (actionDelegate._actions.Count == 0)
        {
            return;
        }

        actionDelegate.Lock();
        foreach (var action in actionDelegate._actions)
        {
            if (action != null)
            {
                action(arg1, arg2, arg3, arg4);
            }
        }
        actionDelegate.Unlock();
    }

    /// <summary>
    /// Returns the product of all non-null results; with functions returning 2 and 0.5 the result
    /// is 1.0, and with no functions it is 1, so a caller multiplying by it is unaffected.
    /// </summary>
    public static float InvokeMultiply<T1>(this ActionDelegate<Func<T1, float>> actionDelegate, T1 arg1)
    {
        if (actionDelegate._actions.Count == 0)
        {
            return 1;
        }

        // Starting at 1 means a list holding only null entries also yields 1.
        float multiplyValue = 1;
        actionDelegate.Lock();
        foreach (Func<T1, float> action in actionDelegate._actions)
        {
            if (action != null)
            {
                multiplyValue *= action(arg1);
            }
        }
        actionDelegate.Unlock();

        return multiplyValue;
    }
}
