/*
 * Keeps, for each event type, listeners wrapped as Action<GameEvent> callbacks that cast the event
 * back to the listener's type. Each wrapper is stored next to its original delegate, which
 * addListener and removeListener find through indexOf. raise calls the wrappers registered for the
 * event's runtime type, working from a snapshot of the list.
 */
using System;
using System.Collections.Generic;

namespace ralderix
{
    /// <summary>Hands each raised event to the listeners added for its exact type, in the order they were added.</summary>
    public class EventDispatcher
    {
        private readonly Dictionary<Type, List<KeyValuePair<Delegate, Action<GameEvent>>>> mListeners =
            new Dictionary<Type, List<KeyValuePair<Delegate, Action<GameEvent>>>>();

        public void addListener<T>(Action<T> pListener)
        {
            if (pListener == null)
            {
                return;
            }
            List<KeyValuePair<Delegate, Action<GameEvent>>> listeners;
            if (!mListeners.TryGetValue(typeof(T), out listeners))
            {
                listeners = new List<KeyValuePair<Delegate, Action<GameEvent>>>();
                mListeners.Add(typeof(T), listeners);
            }
            // Adding the same delegate twice keeps one entry. Delegates compare equal when their
            // method and target match, so two separate lambdas do not.
            if (indexOf(listeners, pListener) < 0)
            {
                // The wrapper is a new delegate on each add, so the original pListener is kept as
                // the key that removal compares against.
                listeners.Add(new KeyValuePair<Delegate, Action<GameEvent>>(pListener, pEvent => pListener((T)(object)pEvent)));
            }
        }

        public void removeListener<T>(Action<T> pListener)
        {
            List<KeyValuePair<Delegate, Action<GameEvent>>> listeners;
            if (pListener != null && mListeners.TryGetValue(typeof(T), out listeners))
            {
                int index = indexOf(listeners, pListener);
                if (index >= 0)
                {
                    listeners.RemoveAt(index);
                }
            }
        }

        public void raise(GameEvent pEvent)
        {
            List<KeyValuePair<Delegate, Action<GameEvent>>> listeners;
            // Looks up by GetType(), so a listener added for a base event type is not called for
            // subclass events. A null event, or a type with no listeners, does nothing.
            if (pEvent == null || !mListeners.TryGetValue(pEvent.GetType(), out listeners))
            {
                return;
            }
            // a listener may add or remove listeners while the event is handed on
            foreach (var listener in listeners.ToArray())
            {
                listener.Value(pEvent);
            }
        }

        private static int indexOf(List<KeyValuePair<Delegate, Action<GameEvent>>> pListeners, Delegate pListener)
        {
            for (int i = 0; i < pListeners.Count; i++)
            {
                if (pListeners[i].Key.Equals(pListener))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
