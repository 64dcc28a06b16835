// Stand-in for the UnityEngine.Events module (UnityEvent, UnityAction); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Holds runtime listeners (persistent, scene-authored ones are not modelled: there are none
    /// here). Invoke calls a snapshot of the listeners in the order they were added, so a listener
    /// may add or remove listeners while the event runs.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _listeners = new List<Delegate>();

        private List<Delegate> Listeners { get { return _listeners ?? (_listeners = new List<Delegate>()); } }

        protected void AddDelegate(Delegate d) { if (d != null) Listeners.Add(d); }

        protected void RemoveDelegate(Delegate d)
        {
            if (d == null) return;
            int i = Listeners.IndexOf(d);
            if (i >= 0) Listeners.RemoveAt(i);
        }

        protected Delegate[] Snapshot() { return Listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }
}
