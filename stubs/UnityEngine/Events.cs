// Stand-in for the Unity engine: UnityEngine.Events. Invoke calls the listeners added with AddListener, in
// order; a host or test "taps" a button with onClick.Invoke().
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Holds only listeners added from code; Unity's UnityEvent also calls persistent listeners
        /// set up in the Inspector, and this stub has none of those.
        /// </summary>
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }

        public int GetListenerCount() { return listeners.Count; }

        protected void AddDelegate(Delegate call) { listeners.Add(call); }

        protected void RemoveDelegate(Delegate call) { listeners.Remove(call); }

        protected Delegate[] Listeners() { return listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke()
        {
            foreach (Delegate call in Listeners()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Listeners()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
