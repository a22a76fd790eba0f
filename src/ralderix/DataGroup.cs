/*
 * Holds child nodes in insertion order and sets itself as their parent. That is what nests each
 * child's PlayerPrefs key under the group's key. Lookups by id scan the list, and addData refuses
 * a second child with the same id, so sibling keys stay distinct. Turning saving off here stops
 * save at this group, and the nodes below see it through isSaveEnabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ralderix
{
    /// <summary>
    /// A group of saved nodes, each under its own id. load, postLoad, save and resetData go down the whole
    /// subtree; saving a tree's root also writes PlayerPrefs to disk.
    /// </summary>
    public class DataGroup : FunData
    {
        private readonly List<FunData> mChildren = new List<FunData>();
        private bool mInternalSaveEnable = true;

        public DataGroup(int pId) : base(pId)
        {
        }

        public T addData<T>(T pData) where T : FunData
        {
            // A repeated id throws ArgumentException, and the message gives this group's key and
            // the id.
            if (getDataById<FunData>(pData.getId()) != null)
            {
                throw new ArgumentException("DataGroup " + getKey() + " already has a child with id " + pData.getId());
            }
            pData.setParent(this);
            mChildren.Add(pData);
            return pData;
        }

        public T getDataById<T>(int pId) where T : FunData
        {
            for (int i = 0; i < mChildren.Count; i++)
            {
                if (mChildren[i].getId() == pId)
                {
                    // Null both when no child has the id and when that child is not a T.
                    return mChildren[i] as T;
                }
            }
            return null;
        }

        public T getDataByIndex<T>(int pIndex) where T : FunData
        {
            return pIndex >= 0 && pIndex < mChildren.Count ? mChildren[pIndex] as T : null;
        }

        public List<FunData> getChildDatas()
        {
            // Returns the live list, so changes made through it skip the duplicate check and the
            // parent setting done by addData.
            return mChildren;
        }

        public void deleteDataById(int pId)
        {
            FunData data = getDataById<FunData>(pId);
            if (data != null)
            {
                mChildren.Remove(data);
                // Once detached, the node's key becomes just its own id.
                data.setParent(null);
            }
        }

        public int size()
        {
            return mChildren.Count;
        }

        /// <summary>Turns the saving of this whole subtree off or on (a dungeon run must not overwrite normal progress).</summary>
        public void setInternalSaveEnable(bool pEnable)
        {
            mInternalSaveEnable = pEnable;
        }

        protected override bool isSaveEnabled()
        {
            return mInternalSaveEnable && base.isSaveEnabled();
        }

        // children may be added or removed by a child's own load/postLoad, so walk by index
        public override void load()
        {
            for (int i = 0; i < mChildren.Count; i++)
            {
                FunData child = mChildren[i];
                child.load();
                // With children [A, B, C], if A's load removes A the list becomes [B, C], and slot
                // 0 no longer holds A. Stepping back to -1 lets the loop come back to 0 and load B
                // instead of skipping it.
                if (i >= mChildren.Count || mChildren[i] != child)
                {
                    i--;
                }
            }
        }

        public override void postLoad()
        {
            for (int i = 0; i < mChildren.Count; i++)
            {
                FunData child = mChildren[i];
                child.postLoad();
                if (i >= mChildren.Count || mChildren[i] != child)
                {
                    i--;
                }
            }
        }

        public override void save()
        {
            // When disabled, nothing below is written and PlayerPrefs.Save is not called either.
            if (!isSaveEnabled())
            {
                return;
            }
            for (int i = 0; i < mChildren.Count; i++)
            {
                mChildren[i].save();
            }
            // Only the root flushes to disk, so saving a subtree on its own updates PlayerPrefs in
            // memory only.
            if (isRoot())
            {
                PlayerPrefs.Save();
            }
        }

        public override void resetData()
        {
            // Resets the children regardless of the save setting, and writes nothing.
            for (int i = 0; i < mChildren.Count; i++)
            {
                mChildren[i].resetData();
            }
        }
    }
}
