// Stand-in for the TextMesh Pro package (event manager); not the package's code.
using System;
using System.Collections.Generic;

namespace TMPro
{
    /// <summary>A list of handlers called in order with one argument.</summary>
    public class FastAction<A>
    {
        private readonly List<Action<A>> m_Delegates = new List<Action<A>>();

        public void Add(Action<A> rhs)
        {
            if (rhs != null && !m_Delegates.Contains(rhs)) m_Delegates.Add(rhs);
        }

        public void Remove(Action<A> rhs) { m_Delegates.Remove(rhs); }

        public void Call(A a)
        {
            foreach (Action<A> d in m_Delegates.ToArray()) d(a);
        }
    }

    /// <summary>TEXT_CHANGED_EVENT is raised with the text object each time a text's layout is rebuilt after a change.</summary>
    public static class TMPro_EventManager
    {
        public static readonly FastAction<UnityEngine.Object> TEXT_CHANGED_EVENT = new FastAction<UnityEngine.Object>();

        public static void ON_TEXT_CHANGED(UnityEngine.Object obj) { TEXT_CHANGED_EVENT.Call(obj); }
    }
}
