// Stand-in for UnityEngine (Unity engine): Object, the base of everything the engine keeps, with Unity's
// null test (a destroyed Object equals null and converts to false), Instantiate, Destroy and FindObjectOfType.
// Destroy is deferred to the end of the frame when called inside Player.Step (as in Unity) and immediate otherwise.
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int sNextInstanceId;

        private int mInstanceId;
        private string mName = "";
        internal bool mDestroyed;

        public Object()
        {
            mInstanceId = ++sNextInstanceId;
        }

        // A component shares its GameObject's name.
        internal virtual Object NameHolder
        {
            get { return this; }
        }

        public string name
        {
            // A destroyed object still gives its name in this stub, unlike Unity, which throws a
            // MissingReferenceException when the name of a destroyed object is read.
            get { return NameHolder.mName; }
            set { NameHolder.mName = value ?? ""; }
        }

        public int GetInstanceID()
        {
            return mInstanceId;
        }

        internal static bool IsAlive(Object pObject)
        {
            return !ReferenceEquals(pObject, null) && !pObject.mDestroyed;
        }

        public static bool operator ==(Object pX, Object pY)
        {
            bool tXAlive = IsAlive(pX);
            bool tYAlive = IsAlive(pY);
            if (!tXAlive || !tYAlive)
            {
                return !tXAlive && !tYAlive;
            }
            return ReferenceEquals(pX, pY);
        }

        public static bool operator !=(Object pX, Object pY)
        {
            return !(pX == pY);
        }

        public static implicit operator bool(Object pObject)
        {
            return IsAlive(pObject);
        }

        public override bool Equals(object pOther)
        {
            Object tOther = pOther as Object;
            if (pOther != null && ReferenceEquals(tOther, null))
            {
                return false;
            }
            return this == tOther;
        }

        public override int GetHashCode()
        {
            return mInstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent);
        }

        public static void Destroy(Object obj)
        {
            Player.ScheduleDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Player.ScheduleDestroy(obj, t);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)Player.FindObjectOfType(typeof(T));
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This is internal in the stub, so only code in this assembly can create one, whereas
        /// Unity's ScriptableObject.CreateInstance is public.
        /// </summary>
        internal static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject tObject = (ScriptableObject)Activator.CreateInstance(type, true);
            Player.SendScriptableMessage(tObject, "Awake");
            Player.SendScriptableMessage(tObject, "OnEnable");
            return tObject;
        }
    }
}
