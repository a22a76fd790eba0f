// Stand-in for UnityEngine (Unity engine): GameObject, a node of the object tree carrying its components
// (the first one is always its Transform or RectTransform), with AddComponent, GetComponent(s) and SetActive.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool tRect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            AttachTransform(tRect ? new RectTransform() : new Transform());
            Player.Register(this);
            foreach (Type tType in components)
            {
                AddComponent(tType);
            }
        }

        // A bare object for Instantiate: the cloner adds the copied components itself.
        internal GameObject(bool pShell)
        {
        }

        internal void AttachTransform(Transform pTransform)
        {
            pTransform.mGameObject = this;
            mTransform = pTransform;
            mComponents.Insert(0, pTransform);
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform tNode = mTransform; tNode != null; tNode = tNode.mParent)
                {
                    if (!tNode.mGameObject.mActiveSelf)
                    {
                        return false;
                    }
                }
                return !mDestroyed;
            }
        }

        public void SetActive(bool value)
        {
            // SetActive on a destroyed object does nothing in this stub, unlike Unity, which
            // throws a MissingReferenceException when a destroyed GameObject is used.
            if (mActiveSelf == value || mDestroyed)
            {
                return;
            }
            bool tWasActive = activeInHierarchy;
            mActiveSelf = value;
            bool tIsActive = activeInHierarchy;
            if (tWasActive != tIsActive)
            {
                Player.HierarchyActiveChanged(this, tIsActive);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return mTransform;
            }
            if (componentType == typeof(RectTransform))
            {
                return ToRectTransform();
            }
            // This stub adds only the first type named by each RequireComponent attribute, while
            // Unity adds every type the attribute names (up to three).
            foreach (RequireComponent tRequire in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(tRequire.m_Type0) == null)
                {
                    AddComponent(tRequire.m_Type0);
                }
            }
            Component tComponent = (Component)Activator.CreateInstance(componentType, true);
            tComponent.mGameObject = this;
            mComponents.Add(tComponent);
            MonoBehaviour tBehaviour = tComponent as MonoBehaviour;
            if (tBehaviour != null)
            {
                Player.Register(tBehaviour);
                if (activeInHierarchy)
                {
                    Player.Activate(tBehaviour);
                }
            }
            return tComponent;
        }

        // Unity swaps a Transform for a RectTransform when a UI component needs one; position and tree stay.
        private RectTransform ToRectTransform()
        {
            RectTransform tRect = mTransform as RectTransform;
            if (tRect != null)
            {
                return tRect;
            }
            Transform tOld = mTransform;
            tRect = new RectTransform();
            tRect.mLocalPosition = tOld.mLocalPosition;
            tRect.mLocalRotation = tOld.mLocalRotation;
            tRect.mLocalScale = tOld.mLocalScale;
            tRect.mParent = tOld.mParent;
            tRect.mChildren.AddRange(tOld.mChildren);
            foreach (Transform tChild in tOld.mChildren)
            {
                tChild.mParent = tRect;
            }
            if (tOld.mParent != null)
            {
                int tIndex = tOld.mParent.mChildren.IndexOf(tOld);
                tOld.mParent.mChildren[tIndex] = tRect;
            }
            mComponents.Remove(tOld);
            tOld.mDestroyed = true;
            AttachTransform(tRect);
            return tRect;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component tComponent in mComponents)
            {
                if (!tComponent.mDestroyed && type.IsInstanceOfType(tComponent))
                {
                    return tComponent;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> tResult = new List<T>();
            CollectComponents(tResult);
            return tResult.ToArray();
        }

        private void CollectComponents<T>(List<T> pResult)
        {
            foreach (Component tComponent in mComponents)
            {
                if (!tComponent.mDestroyed && tComponent is T)
                {
                    pResult.Add((T)(object)tComponent);
                }
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] tAll = GetComponentsInChildren<T>(includeInactive);
            return tAll.Length > 0 ? tAll[0] : default(T);
        }

        // This object first, then its children depth-first; inactive objects only when asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> tResult = new List<T>();
            CollectInChildren(this, tResult, includeInactive, true);
            return tResult.ToArray();
        }

        private static void CollectInChildren<T>(GameObject pObject, List<T> pResult, bool pIncludeInactive, bool pSelf)
        {
            if (!pIncludeInactive && (pSelf ? !pObject.activeInHierarchy : !pObject.mActiveSelf))
            {
                return;
            }
            pObject.CollectComponents(pResult);
            foreach (Transform tChild in pObject.mTransform.mChildren)
            {
                CollectInChildren(tChild.mGameObject, pResult, pIncludeInactive, false);
            }
        }
    }
}
