// Stand-in for Utilities.Common.ListPoolExtension (the maker's general Unity utility library): a List of
// components used as a pool. An inactive item is free; Obtain activates a free one (or instantiates a copy of
// a template, by default the first item) under a parent; Free deactivates them all.
using System.Collections.Generic;
using UnityEngine;

namespace Utilities.Common
{
    public static class ListPoolExtension
    {
        // pMaxActive: with that many items out already, the first of them is taken back and handed out again.
        public static T Obtain<T>(this List<T> pPool, Transform pParent, int? pMaxActive = null) where T : Component
        {
            if (pMaxActive.HasValue && pMaxActive.Value > 0)
            {
                List<T> tActive = pPool.FindAll(i => i != null && i.gameObject.activeSelf);
                if (tActive.Count >= pMaxActive.Value)
                {
                    tActive[0].gameObject.SetActive(false);
                    return Activate(tActive[0], pParent);
                }
            }
            return pPool.Obtain(pPool.Find(i => i != null), pParent);
        }

        public static T Obtain<T>(this List<T> pPool, T pTemplate, Transform pParent) where T : Component
        {
            T tFree = pPool.Find(i => i != null && !i.gameObject.activeSelf);
            if (tFree == null)
            {
                tFree = Object.Instantiate(pTemplate, pParent);
                pPool.Add(tFree);
            }
            return Activate(tFree, pParent);
        }

        public static void Free<T>(this List<T> pPool) where T : Component
        {
            foreach (T tItem in pPool)
            {
                if (tItem != null)
                {
                    tItem.gameObject.SetActive(false);
                }
            }
        }

        private static T Activate<T>(T pItem, Transform pParent) where T : Component
        {
            if (pParent != null && pItem.transform.parent != pParent)
            {
                pItem.transform.SetParent(pParent, false);
            }
            pItem.gameObject.SetActive(true);
            return pItem;
        }
    }
}
