// Stand-in for Utilities.Common.ComponentExtension (the maker's general Unity utility library): shortcuts on
// components and game objects (activate a component's object, tell a prefab from a live object, re-parent,
// collect components below an object, face a transform left or right).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Utilities.Common
{
    public static class ComponentExtension
    {
        public static void SetActive(this Component pTarget, bool pActive)
        {
            pTarget.gameObject.SetActive(pActive);
        }

        public static bool IsActive(this Component pTarget)
        {
            return pTarget.gameObject.activeInHierarchy;
        }

        // A prefab is an asset object the engine does not run: none of the live objects of the player.
        public static bool IsPrefab(this GameObject pTarget)
        {
            return !Player.Objects.Any(o => ReferenceEquals(o, pTarget));
        }

        public static void SetParent(this Component pTarget, Transform pParent)
        {
            pTarget.transform.SetParent(pParent);
        }

        // Every T on the object and below it, inactive ones included.
        public static List<T> FindComponentsInChildren<T>(this GameObject pTarget)
        {
            return new List<T>(pTarget.transform.GetComponentsInChildren<T>(true));
        }

        // Faces the transform along pDirection's sign on x (1 as it was made, -1 mirrored; 0 leaves it).
        public static void FlipX(this Transform pTarget, int pDirection)
        {
            if (pDirection == 0)
            {
                return;
            }
            Vector3 tScale = pTarget.localScale;
            tScale.x = Mathf.Abs(tScale.x) * (pDirection > 0 ? 1f : -1f);
            pTarget.localScale = tScale;
        }
    }
}
