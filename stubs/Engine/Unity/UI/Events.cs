// Stand-in for UnityEngine.Events (Unity engine), written from the app's calls: listeners matched by delegate equality, run in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_Listeners = new List<Delegate>();
        internal void Add(Delegate d) { if (d != null) m_Listeners.Add(d); }
        internal void Remove(Delegate d)
        {
            // Only the first matching listener is removed; Unity's RemoveListener drops every
            // entry added with that target and method.
            int i = m_Listeners.FindIndex(x => x.Equals(d));
            if (i >= 0) m_Listeners.RemoveAt(i);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction a in m_Listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Listeners.ToArray()) a(arg0); }
    }
}
