// Stand-in for UnityEngine (Unity engine): the player loop. Unity's engine runs the frames itself; here the
// host calls Player.Step (one frame) or Player.Run (many), Player.Quit and, between tests, Player.Reset.
// It keeps the live objects, sends the MonoBehaviour messages (found by reflection, public or not), steps
// coroutines and advances Time (by the whole length given: there is no cap on a frame's deltaTime; inside
// FixedUpdate deltaTime is fixedDeltaTime). A frame: scene operations, FixedUpdate (as many as fit), Start, Update,
// coroutines, LateUpdate, end-of-frame coroutines, then the destroys asked for during the frame.
// An exception thrown by a message or a coroutine is printed and counted (ErrorCount) and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        private sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
            public MethodInfo OnApplicationQuit;
        }

        private struct TimedDestroy
        {
            public Object Target;
            public float Time;
        }

        private static readonly List<GameObject> sObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        private static readonly List<TimedDestroy> sDestroys = new List<TimedDestroy>();
        private static readonly Dictionary<Type, Messages> sMessages = new Dictionary<Type, Messages>();
        private static bool sInFrame;
        private static bool sInEndOfFrame;

        // Exceptions thrown by messages and coroutines since the last Reset.
        public static int ErrorCount { get; private set; }

        // One frame of the given length (unscaled seconds; Time.timeScale scales the game's time).
        public static void Step(float seconds)
        {
            sInFrame = true;
            try
            {
                Time.Advance(seconds);
                SceneManager.Tick();
                float tDeltaTime = Time.deltaTime;
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    CallStarts();
                    ForEachRunning(tMessages => tMessages.FixedUpdate);
                }
                Time.deltaTime = tDeltaTime;
                CallStarts();
                ForEachRunning(tMessages => tMessages.Update);
                StepCoroutines(false);
                ForEachRunning(tMessages => tMessages.LateUpdate);
                sInEndOfFrame = true;
                StepCoroutines(true);
                sInEndOfFrame = false;
                DestroyDue();
                sObjects.RemoveAll(tObject => tObject.mDestroyed);
                sBehaviours.RemoveAll(tBehaviour => tBehaviour.mDestroyed);
                sCoroutines.RemoveAll(tRoutine => tRoutine.mDone);
            }
            finally
            {
                sInFrame = false;
                sInEndOfFrame = false;
            }
        }

        // Frames of frameSeconds until seconds have passed.
        public static void Run(float seconds, float frameSeconds = 1f / 30f)
        {
            int tFrames = (int)Math.Ceiling(seconds / frameSeconds - 1e-3);
            for (int i = 0; i < tFrames; i++)
            {
                Step(Math.Min(frameSeconds, seconds - i * frameSeconds));
            }
        }

        // OnApplicationQuit to the live behaviours, every object destroyed, then PlayerPrefs saved.
        public static void Quit()
        {
            foreach (MonoBehaviour tBehaviour in sBehaviours.ToArray())
            {
                if (tBehaviour.isActiveAndEnabled)
                {
                    Send(tBehaviour, GetMessages(tBehaviour.GetType()).OnApplicationQuit);
                }
            }
            foreach (GameObject tObject in sObjects.ToArray())
            {
                if (tObject.mTransform.mParent == null)
                {
                    DestroyNow(tObject);
                }
            }
            sObjects.Clear();
            sBehaviours.Clear();
            sCoroutines.Clear();
            sDestroys.Clear();
            PlayerPrefs.Save();
        }

        // Forgets every object (they compare equal to null afterwards), time, scenes and cached assets,
        // without sending messages; PlayerPrefs are read again from Application.persistentDataPath.
        public static void Reset()
        {
            foreach (GameObject tObject in sObjects)
            {
                tObject.mDestroyed = true;
                foreach (Component tComponent in tObject.mComponents)
                {
                    tComponent.mDestroyed = true;
                }
            }
            foreach (Coroutine tRoutine in sCoroutines)
            {
                tRoutine.mDone = true;
            }
            sObjects.Clear();
            sBehaviours.Clear();
            sCoroutines.Clear();
            sDestroys.Clear();
            sInFrame = false;
            sInEndOfFrame = false;
            ErrorCount = 0;
            Time.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reload();
        }

        internal static void Register(GameObject pObject)
        {
            sObjects.Add(pObject);
        }

        internal static void Register(MonoBehaviour pBehaviour)
        {
            sBehaviours.Add(pBehaviour);
        }

        internal static Object FindObjectOfType(Type pType)
        {
            foreach (GameObject tObject in sObjects)
            {
                if (!tObject.mDestroyed && tObject.activeInHierarchy)
                {
                    Component tFound = tObject.GetComponent(pType);
                    if (tFound != null)
                    {
                        return tFound;
                    }
                }
            }
            return null;
        }

        internal static IEnumerable<GameObject> Objects
        {
            get { return sObjects; }
        }

        // ---- messages ----

        private static Messages GetMessages(Type pType)
        {
            Messages tMessages;
            if (!sMessages.TryGetValue(pType, out tMessages))
            {
                tMessages = new Messages();
                tMessages.Awake = Find(pType, "Awake");
                tMessages.OnEnable = Find(pType, "OnEnable");
                tMessages.Start = Find(pType, "Start");
                tMessages.Update = Find(pType, "Update");
                tMessages.LateUpdate = Find(pType, "LateUpdate");
                tMessages.FixedUpdate = Find(pType, "FixedUpdate");
                tMessages.OnDisable = Find(pType, "OnDisable");
                tMessages.OnDestroy = Find(pType, "OnDestroy");
                tMessages.OnApplicationQuit = Find(pType, "OnApplicationQuit");
                sMessages[pType] = tMessages;
            }
            return tMessages;
        }

        // The most derived declaration wins, whatever its access.
        private static MethodInfo Find(Type pType, string pName)
        {
            const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type tType = pType; tType != null && tType != typeof(Object); tType = tType.BaseType)
            {
                MethodInfo tMethod = tType.GetMethod(pName, FLAGS, null, Type.EmptyTypes, null);
                if (tMethod != null)
                {
                    return tMethod;
                }
            }
            return null;
        }

        private static object Send(Object pTarget, MethodInfo pMethod)
        {
            if (pMethod == null)
            {
                return null;
            }
            try
            {
                return pMethod.Invoke(pTarget, null);
            }
            catch (TargetInvocationException tException)
            {
                LogException(tException.InnerException ?? tException);
                return null;
            }
        }

        internal static void SendScriptableMessage(ScriptableObject pObject, string pName)
        {
            Send(pObject, Find(pObject.GetType(), pName));
        }

        internal static void LogException(Exception pException)
        {
            ErrorCount++;
            Console.WriteLine("Exception: " + pException);
        }

        private static bool IsRunning(MonoBehaviour pBehaviour)
        {
            return !pBehaviour.mDestroyed && pBehaviour.mEnabled && pBehaviour.mEnableCalled;
        }

        private static void CallStarts()
        {
            MonoBehaviour[] tBehaviours = sBehaviours.ToArray();
            foreach (MonoBehaviour tBehaviour in tBehaviours)
            {
                if (!tBehaviour.mStartCalled && IsRunning(tBehaviour))
                {
                    tBehaviour.mStartCalled = true;
                    IEnumerator tRoutine = Send(tBehaviour, GetMessages(tBehaviour.GetType()).Start) as IEnumerator;
                    if (tRoutine != null)
                    {
                        tBehaviour.StartCoroutine(tRoutine);
                    }
                }
            }
        }

        private static void ForEachRunning(Func<Messages, MethodInfo> pMessage)
        {
            MonoBehaviour[] tBehaviours = sBehaviours.ToArray();
            foreach (MonoBehaviour tBehaviour in tBehaviours)
            {
                if (tBehaviour.mStartCalled && IsRunning(tBehaviour))
                {
                    Send(tBehaviour, pMessage(GetMessages(tBehaviour.GetType())));
                }
            }
        }

        // A behaviour on an active object: Awake once, then OnEnable if enabled.
        internal static void Activate(MonoBehaviour pBehaviour)
        {
            if (!pBehaviour.mAwakeCalled)
            {
                pBehaviour.mAwakeCalled = true;
                Send(pBehaviour, GetMessages(pBehaviour.GetType()).Awake);
            }
            if (pBehaviour.mEnabled && !pBehaviour.mEnableCalled && !pBehaviour.mDestroyed && pBehaviour.mGameObject.activeInHierarchy)
            {
                pBehaviour.mEnableCalled = true;
                Send(pBehaviour, GetMessages(pBehaviour.GetType()).OnEnable);
            }
        }

        private static void Deactivate(MonoBehaviour pBehaviour, bool pStopCoroutines)
        {
            if (pStopCoroutines)
            {
                pBehaviour.StopAllCoroutines();
            }
            if (pBehaviour.mEnableCalled)
            {
                pBehaviour.mEnableCalled = false;
                Send(pBehaviour, GetMessages(pBehaviour.GetType()).OnDisable);
            }
        }

        internal static void EnabledChanged(MonoBehaviour pBehaviour)
        {
            if (pBehaviour.mDestroyed || pBehaviour.mGameObject == null || !pBehaviour.mGameObject.activeInHierarchy)
            {
                return;
            }
            if (pBehaviour.mEnabled)
            {
                Activate(pBehaviour);
            }
            else
            {
                Deactivate(pBehaviour, false);
            }
        }

        // The object (and its children that are active themselves) went active or inactive in the hierarchy.
        internal static void HierarchyActiveChanged(GameObject pObject, bool pActive)
        {
            foreach (Component tComponent in pObject.mComponents.ToArray())
            {
                MonoBehaviour tBehaviour = tComponent as MonoBehaviour;
                if (tBehaviour == null || tBehaviour.mDestroyed)
                {
                    continue;
                }
                if (pActive && pObject.activeInHierarchy)
                {
                    Activate(tBehaviour);
                }
                else if (!pActive)
                {
                    Deactivate(tBehaviour, true);
                }
            }
            foreach (Transform tChild in pObject.mTransform.mChildren.ToArray())
            {
                if (tChild.mGameObject.mActiveSelf && !tChild.mDestroyed)
                {
                    HierarchyActiveChanged(tChild.mGameObject, pActive);
                }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object pTarget, float pDelay)
        {
            if (!Object.IsAlive(pTarget))
            {
                return;
            }
            if (!sInFrame && pDelay <= 0f)
            {
                DestroyNow(pTarget);
                return;
            }
            TimedDestroy tEntry;
            tEntry.Target = pTarget;
            tEntry.Time = Time.time + Math.Max(0f, pDelay);
            sDestroys.Add(tEntry);
        }

        private static void DestroyDue()
        {
            for (int i = 0; i < sDestroys.Count; i++)
            {
                if (sDestroys[i].Time <= Time.time)
                {
                    Object tTarget = sDestroys[i].Target;
                    sDestroys.RemoveAt(i--);
                    DestroyNow(tTarget);
                }
            }
        }

        private static void DestroyNow(Object pTarget)
        {
            if (!Object.IsAlive(pTarget))
            {
                return;
            }
            GameObject tObject = pTarget as GameObject;
            if (tObject != null)
            {
                if (tObject.activeInHierarchy)
                {
                    HierarchyActiveChanged(tObject, false);
                }
                DestroyTree(tObject);
                Transform tParent = tObject.mTransform.mParent;
                if (tParent != null)
                {
                    tParent.mChildren.Remove(tObject.mTransform);
                }
                return;
            }
            Component tComponent = pTarget as Component;
            if (tComponent is Transform)
            {
                Debug.LogError("Destroying the Transform of '" + tComponent.name + "' is not permitted; destroy the GameObject");
                return;
            }
            if (tComponent != null)
            {
                DestroyComponent(tComponent);
                tComponent.mGameObject.mComponents.Remove(tComponent);
                return;
            }
            // Any other Object, such as a ScriptableObject, is only marked as destroyed and gets
            // no OnDisable or OnDestroy in this stub, unlike Unity, which sends both to a
            // ScriptableObject when it is destroyed.
            pTarget.mDestroyed = true;
        }

        private static void DestroyTree(GameObject pObject)
        {
            foreach (Transform tChild in pObject.mTransform.mChildren.ToArray())
            {
                DestroyTree(tChild.mGameObject);
            }
            foreach (Component tComponent in pObject.mComponents.ToArray())
            {
                DestroyComponent(tComponent);
            }
            pObject.mDestroyed = true;
        }

        private static void DestroyComponent(Component pComponent)
        {
            MonoBehaviour tBehaviour = pComponent as MonoBehaviour;
            if (tBehaviour != null)
            {
                Deactivate(tBehaviour, true);
                if (tBehaviour.mAwakeCalled)
                {
                    Send(tBehaviour, GetMessages(tBehaviour.GetType()).OnDestroy);
                }
            }
            pComponent.mDestroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
        {
            Coroutine tRoutine = new Coroutine();
            tRoutine.mOwner = pOwner;
            tRoutine.mStack.Push(pRoutine);
            pOwner.mCoroutines.Add(tRoutine);
            sCoroutines.Add(tRoutine);
            Resume(tRoutine);
            return tRoutine;
        }

        internal static void StopCoroutine(Coroutine pRoutine)
        {
            pRoutine.mDone = true;
            pRoutine.mOwner.mCoroutines.Remove(pRoutine);
        }

        private static void StepCoroutines(bool pEndOfFrame)
        {
            Coroutine[] tRoutines = sCoroutines.ToArray();
            foreach (Coroutine tRoutine in tRoutines)
            {
                if (!tRoutine.mDone && tRoutine.mResumeFrame <= Time.frameCount && (tRoutine.mWait is WaitForEndOfFrame) == pEndOfFrame && IsReady(tRoutine))
                {
                    Resume(tRoutine);
                }
            }
        }

        private static bool IsReady(Coroutine pRoutine)
        {
            object tWait = pRoutine.mWait;
            WaitForSeconds tSeconds = tWait as WaitForSeconds;
            if (tSeconds != null)
            {
                return Time.time >= tSeconds.mSeconds;
            }
            Coroutine tOther = tWait as Coroutine;
            if (tOther != null)
            {
                return tOther.mDone;
            }
            IEnumerator tCustom = tWait as IEnumerator;
            if (tCustom != null)
            {
                return !MoveNext(pRoutine, tCustom);
            }
            return true;
        }

        private static bool MoveNext(Coroutine pRoutine, IEnumerator pEnumerator)
        {
            try
            {
                return pEnumerator.MoveNext();
            }
            catch (Exception tException)
            {
                LogException(tException);
                StopCoroutine(pRoutine);
                return false;
            }
        }

        // Runs the routine until it waits or ends.
        private static void Resume(Coroutine pRoutine)
        {
            pRoutine.mWait = null;
            while (!pRoutine.mDone)
            {
                IEnumerator tTop = pRoutine.mStack.Peek();
                bool tMoved = MoveNext(pRoutine, tTop);
                if (pRoutine.mDone)
                {
                    return;
                }
                if (!tMoved)
                {
                    pRoutine.mStack.Pop();
                    if (pRoutine.mStack.Count == 0)
                    {
                        StopCoroutine(pRoutine);
                        return;
                    }
                    continue;
                }
                if (Wait(pRoutine, tTop.Current))
                {
                    return;
                }
            }
        }

        // Sets what the routine waits on; false when it can go on at once.
        private static bool Wait(Coroutine pRoutine, object pYielded)
        {
            pRoutine.mResumeFrame = Time.frameCount + 1;
            if (pYielded is WaitUntil)
            {
                if (!MoveNext(pRoutine, (IEnumerator)pYielded))
                {
                    return pRoutine.mDone;
                }
                pRoutine.mWait = pYielded;
                return true;
            }
            IEnumerator tNested = pYielded as IEnumerator;
            if (tNested != null)
            {
                pRoutine.mStack.Push(tNested);
                return false;
            }
            Coroutine tOther = pYielded as Coroutine;
            if (tOther != null && tOther.mDone)
            {
                return false;
            }
            WaitForSeconds tSeconds = pYielded as WaitForSeconds;
            if (tSeconds != null)
            {
                // Kept as the time to wake at, in a private copy.
                pYielded = new WaitForSeconds(Time.time + tSeconds.mSeconds);
            }
            if (pYielded is WaitForEndOfFrame && sInFrame && !sInEndOfFrame)
            {
                pRoutine.mResumeFrame = Time.frameCount;
            }
            pRoutine.mWait = pYielded;
            return true;
        }
    }
}
