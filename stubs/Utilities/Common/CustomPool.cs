// Stand-in for Utilities.Common.CustomPool<T> (the maker's general Unity utility library): a pool of copies
// of a prefab component, instantiated under a parent. Spawn hands out an inactive copy (or a new one) and
// activates it; Release and ReleaseAll deactivate and keep them for the next Spawn.
using System.Collections.Generic;
using UnityEngine;

namespace Utilities.Common
{
    public class CustomPool<T> where T : Component
    {
        // Where a spawned item is moved among its siblings (null: it stays where it is).
        public enum Push
        {
            Last
        }

        public List<T> activeList = new List<T>();
        public Push? siblingPosition;
        // Most items out at once (0: no limit); spawning past it takes back the oldest one first.
        public int maxAtOnce;

        private readonly T mPrefab;
        private readonly Transform mParent;
        private readonly List<T> mInactiveList = new List<T>();

        // pBuiltIn: the prefab is an object of the scene itself (a template under the parent): it is
        // hidden and handed out as the first item.
        public CustomPool(T pPrefab, int pInitialCount, Transform pParent, bool pBuiltIn = false)
        {
            mPrefab = pPrefab;
            mParent = pParent;
            if (pBuiltIn && pPrefab != null)
            {
                pPrefab.gameObject.SetActive(false);
                mInactiveList.Add(pPrefab);
            }
            while (mInactiveList.Count < pInitialCount)
            {
                mInactiveList.Add(CreateItem());
            }
        }

        public T Spawn()
        {
            if (maxAtOnce > 0 && activeList.Count >= maxAtOnce)
            {
                Release(activeList[0]);
            }
            T tItem = null;
            while (tItem == null && mInactiveList.Count > 0)
            {
                // Items destroyed from outside are dropped.
                tItem = mInactiveList[0];
                mInactiveList.RemoveAt(0);
            }
            if (tItem == null)
            {
                tItem = CreateItem();
            }
            if (siblingPosition == Push.Last)
            {
                tItem.transform.SetAsLastSibling();
            }
            activeList.Add(tItem);
            tItem.gameObject.SetActive(true);
            return tItem;
        }

        public T Spawn(Vector3 pPosition)
        {
            T tItem = Spawn();
            tItem.transform.position = pPosition;
            return tItem;
        }

        public void Release(T pItem)
        {
            if (!activeList.Remove(pItem))
            {
                return;
            }
            if (pItem != null)
            {
                pItem.gameObject.SetActive(false);
                mInactiveList.Add(pItem);
            }
        }

        public void ReleaseAll()
        {
            foreach (T tItem in activeList.ToArray())
            {
                Release(tItem);
            }
        }

        // Moves the inactive items to the front of the parent, so the active ones stay together at the end.
        public void RelocateInactive()
        {
            foreach (T tItem in mInactiveList)
            {
                if (tItem != null)
                {
                    tItem.transform.SetAsFirstSibling();
                }
            }
        }

        private T CreateItem()
        {
            T tItem = Object.Instantiate(mPrefab, mParent);
            tItem.gameObject.SetActive(false);
            return tItem;
        }
    }
}
