// Stand-in for UnityEngine (Unity engine): Component, Behaviour and MonoBehaviour (messages such as Awake,
// OnEnable, Start, Update are found by reflection and sent by Player; coroutines are stepped by Player).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        internal override Object NameHolder
        {
            get { return (Object)mGameObject ?? this; }
        }

        public Transform transform
        {
            get { return mGameObject == null ? null : mGameObject.mTransform; }
        }

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return mGameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return mGameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return mGameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                MonoBehaviour tBehaviour = this as MonoBehaviour;
                if (tBehaviour != null)
                {
                    Player.EnabledChanged(tBehaviour);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return mEnabled && !mDestroyed && mGameObject != null && mGameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwakeCalled;
        internal bool mEnableCalled;
        internal bool mStartCalled;
        internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();

        // Runs the routine at once up to its first yield, like Unity; refused when the object is inactive.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (mDestroyed || mGameObject == null || !mGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Player.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.mOwner == this)
            {
                Player.StopCoroutine(routine);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine tRoutine in mCoroutines.ToArray())
            {
                Player.StopCoroutine(tRoutine);
            }
        }
    }
}
