// Stand-in for UnityEngine.EventSystems (Unity engine): UIBehaviour (the base of the UI components, with the
// messages they override), event data and EventTrigger with its entries. There is no pointer here, so an
// entry's callback runs only when code invokes it.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }

    public class BaseEventData
    {
    }

    public enum EventTriggerType
    {
        PointerDown = 2,
        Drag = 5,
        BeginDrag = 13,
        EndDrag = 14
    }

    public class EventTrigger : MonoBehaviour
    {
        [System.Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [System.Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> mDelegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return mDelegates; }
        }
    }
}
