// Stand-in for UnityEngine.Events (Unity engine is not available here): UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> listeners;

        /// <summary>
        /// Only listeners added at run time are kept, and they are not serialized; unlike Unity,
        /// this stub has no persistent listeners from the inspector and no RemoveListener.
        /// </summary>
        protected void Add(Delegate d) { (listeners ??= new List<Delegate>()).Add(d); }
        protected Delegate[] Calls() => listeners == null ? Array.Empty<Delegate>() : listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }
}
