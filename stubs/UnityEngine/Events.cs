// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvents whose Invoke calls
// the listeners added at run time, in the order added (the list as it was when Invoke began).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> mListeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            mListeners.Clear();
        }

        internal void Add(Delegate pCall)
        {
            if (pCall != null)
            {
                mListeners.Add(pCall);
            }
        }

        // Every listener equal to it (same method and target) goes.
        internal void Remove(Delegate pCall)
        {
            mListeners.RemoveAll(tListener => tListener.Equals(pCall));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate tListener in mListeners.ToArray())
            {
                ((UnityAction)tListener)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate tListener in mListeners.ToArray())
            {
                ((UnityAction<T0>)tListener)(arg0);
            }
        }
    }
}
