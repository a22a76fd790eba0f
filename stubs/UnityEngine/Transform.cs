// Stand-in for UnityEngine (Unity engine): Transform (parent/children, sibling order, local and world
// position, rotation and scale) and RectTransform (anchoredPosition, sizeDelta, pivot, rect). The RectTransform
// model keeps anchors together at the parent's pivot, so anchoredPosition is the local position's x and y.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        [SerializeField] internal Vector3 mLocalPosition = Vector3.zero;
        [SerializeField] internal Quaternion mLocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 mLocalScale = Vector3.one;

        protected internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalRotation.eulerAngles; }
            set { mLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        internal Vector3 lossyScale
        {
            get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            return this.position + rotation * Vector3.Scale(lossyScale, position);
        }

        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 tLocal = Quaternion.Inverse(rotation) * (position - this.position);
            Vector3 tScale = lossyScale;
            return new Vector3(Divide(tLocal.x, tScale.x), Divide(tLocal.y, tScale.y), Divide(tLocal.z, tScale.z));
        }

        private static float Divide(float pValue, float pBy)
        {
            return pBy == 0f ? 0f : pValue / pBy;
        }

        public Transform parent
        {
            get { return mParent; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, mParent))
            {
                return;
            }
            for (Transform tNode = parent; tNode != null; tNode = tNode.mParent)
            {
                if (ReferenceEquals(tNode, this))
                {
                    Debug.LogError("SetParent: '" + name + "' can't become a child of its own descendant");
                    return;
                }
            }
            Vector3 tPosition = position;
            Quaternion tRotation = rotation;
            Vector3 tScale = lossyScale;
            bool tWasActive = mGameObject.activeInHierarchy;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = parent;
            if (parent != null)
            {
                parent.mChildren.Add(this);
            }
            if (worldPositionStays)
            {
                position = tPosition;
                rotation = tRotation;
                Vector3 tParentScale = parent == null ? Vector3.one : parent.lossyScale;
                mLocalScale = new Vector3(Divide(tScale.x, tParentScale.x), Divide(tScale.y, tParentScale.y), Divide(tScale.z, tParentScale.z));
            }
            bool tIsActive = mGameObject.activeInHierarchy;
            if (tWasActive != tIsActive)
            {
                Player.HierarchyActiveChanged(mGameObject, tIsActive);
            }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here. Unity
            // throws a UnityException ("Transform child out of bounds").
            return mChildren[index];
        }

        // Root objects have no siblings here: their index is 0.
        public int GetSiblingIndex()
        {
            return mParent == null ? 0 : mParent.mChildren.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // On a root object this stub does nothing, while Unity moves it among its scene's root
            // objects.
            if (mParent == null)
            {
                return;
            }
            List<Transform> tSiblings = mParent.mChildren;
            tSiblings.Remove(this);
            tSiblings.Insert(Mathf.Clamp(index, 0, tSiblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            // Enumeration runs over a copy of the children taken at this call, so reparenting
            // during a foreach doesn't change what is visited. Unity's enumerator reads the live
            // children by index as it goes.
            return mChildren.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 mSizeDelta = new Vector2(100f, 100f);
        [SerializeField] internal Vector2 mPivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return mSizeDelta; }
            set { mSizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return mPivot; }
            set { mPivot = value; }
        }

        // In local space, around the pivot.
        public Rect rect
        {
            get { return new Rect(-mPivot.x * mSizeDelta.x, -mPivot.y * mSizeDelta.y, mSizeDelta.x, mSizeDelta.y); }
        }
    }
}
