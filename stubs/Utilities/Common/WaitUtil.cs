// Stand-in for Utilities.Common.WaitUtil (the maker's general Unity utility library): runs an action after a
// delay (CountdownEvent) or once a condition holds (ConditionEvent), ticked each frame by a hidden runner
// behaviour on the engine's frame loop. An id names a waiting action: starting another with the same id
// replaces it, RemoveTimeAction(id) drops it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utilities.Common
{
    public static class WaitUtil
    {
        public class CountdownEvent
        {
            public int id;
            public float waitTime;
            public bool unscaledTime;
            // Called with the seconds that have passed.
            public Action<float> doSomething;

            internal Func<bool> breakCondition;
            internal float mElapsed;
        }

        public class ConditionEvent
        {
            public int id;
            public Func<bool> triggerCondition;
            public Action doSomething;
        }

        private static readonly List<object> sWaiting = new List<object>();
        private static int sNextAutoId;
        private static WaitUtilRunner sRunner;

        public static int Start(float pWaitTime, Action<float> pDoSomething)
        {
            return Start(new CountdownEvent { waitTime = pWaitTime, doSomething = pDoSomething });
        }

        public static int Start(CountdownEvent pEvent)
        {
            pEvent.id = Add(pEvent, pEvent.id);
            pEvent.mElapsed = 0f;
            return pEvent.id;
        }

        public static int Start(ConditionEvent pEvent)
        {
            pEvent.id = Add(pEvent, pEvent.id);
            return pEvent.id;
        }

        public static void RemoveTimeAction(int pId)
        {
            sWaiting.RemoveAll(e => IdOf(e) == pId);
        }

        private static int Add(object pEvent, int pId)
        {
            if (pId == 0)
            {
                // Ids of their own stay clear of the instance ids the callers use.
                pId = --sNextAutoId;
            }
            else
            {
                RemoveTimeAction(pId);
            }
            if (sRunner == null)
            {
                if (!ReferenceEquals(sRunner, null))
                {
                    // The runner went with the objects of an earlier run: what waited there is dropped.
                    sWaiting.Clear();
                }
                sRunner = new GameObject("WaitUtil").AddComponent<WaitUtilRunner>();
            }
            sWaiting.Add(pEvent);
            return pId;
        }

        private static int IdOf(object pEvent)
        {
            CountdownEvent tCountdown = pEvent as CountdownEvent;
            return tCountdown != null ? tCountdown.id : ((ConditionEvent)pEvent).id;
        }

        internal static void Tick()
        {
            foreach (object tEvent in sWaiting.ToArray())
            {
                if (!sWaiting.Contains(tEvent))
                {
                    continue;
                }
                CountdownEvent tCountdown = tEvent as CountdownEvent;
                if (tCountdown != null)
                {
                    if (tCountdown.breakCondition != null && tCountdown.breakCondition())
                    {
                        sWaiting.Remove(tEvent);
                        continue;
                    }
                    tCountdown.mElapsed += tCountdown.unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                    if (tCountdown.mElapsed >= tCountdown.waitTime)
                    {
                        sWaiting.Remove(tEvent);
                        tCountdown.doSomething.Raise(tCountdown.mElapsed);
                    }
                }
                else
                {
                    ConditionEvent tCondition = (ConditionEvent)tEvent;
                    if (tCondition.triggerCondition == null || tCondition.triggerCondition())
                    {
                        sWaiting.Remove(tEvent);
                        tCondition.doSomething.Raise();
                    }
                }
            }
        }
    }

    // The id form: pId.StartCountdown(seconds, onDone, breakCondition) and pId.RemoveTimeAction().
    public static class WaitUtilIdExtension
    {
        // A countdown under pId; it is dropped without calling pOnDone once pBreakCondition holds.
        public static void StartCountdown(this int pId, float pSeconds, Action<float> pOnDone, Func<bool> pBreakCondition = null)
        {
            WaitUtil.Start(new WaitUtil.CountdownEvent
            {
                id = pId,
                waitTime = pSeconds,
                doSomething = pOnDone,
                breakCondition = pBreakCondition
            });
        }

        public static void RemoveTimeAction(this int pId)
        {
            WaitUtil.RemoveTimeAction(pId);
        }
    }

    internal class WaitUtilRunner : MonoBehaviour
    {
        private void Update()
        {
            WaitUtil.Tick();
        }
    }
}
