// Stand-in for Utilities.Components.PhysicHandler (the maker's general Unity utility library): the behaviour
// that moves the thrown objects (ThrowingPhysicObject) on the engine's fixed steps; a subclass may step them
// with a speed factor of its own through UpdatePhysic. One handler steps them per fixed step; when a throw
// starts and no handler is live, one is made.
using System.Collections.Generic;
using UnityEngine;

namespace Utilities.Components
{
    public class PhysicHandler : MonoBehaviour
    {
        private static readonly List<ThrowingPhysicObject> sMoving = new List<ThrowingPhysicObject>();
        private static float sSteppedAt = -1f;
        private static PhysicHandler sStepper;

        protected virtual void FixedUpdate()
        {
            UpdatePhysic(1f);
        }

        public void UpdatePhysic(float pSpeed)
        {
            if (sSteppedAt == Time.fixedTime && sStepper != this && sStepper != null)
            {
                return;
            }
            sSteppedAt = Time.fixedTime;
            sStepper = this;
            foreach (ThrowingPhysicObject tObject in sMoving.ToArray())
            {
                tObject.Step(Time.fixedDeltaTime * pSpeed);
            }
        }

        internal static void Add(ThrowingPhysicObject pObject)
        {
            if (!sMoving.Contains(pObject))
            {
                sMoving.Add(pObject);
            }
            if (FindObjectOfType<PhysicHandler>() == null)
            {
                new GameObject("PhysicHandler").AddComponent<PhysicHandler>();
            }
        }

        internal static void Remove(ThrowingPhysicObject pObject)
        {
            sMoving.Remove(pObject);
        }
    }
}
