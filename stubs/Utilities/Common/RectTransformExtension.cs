// Stand-in for Utilities.Common.RectTransformExtension (the maker's general Unity utility library): a UI
// rectangle's corners, centre and bounds in its parent's space (where anchoredPosition lives), and
// moving it on y.
using UnityEngine;

namespace Utilities.Common
{
    public static class RectTransformExtension
    {
        public static Bounds Bounds(this RectTransform pTarget)
        {
            Rect tRect = pTarget.rect;
            return new Bounds(pTarget.Center(), new Vector3(tRect.width, tRect.height, 0f));
        }

        public static Vector3 Center(this RectTransform pTarget)
        {
            Rect tRect = pTarget.rect;
            return Corner(pTarget, tRect.x + tRect.width * 0.5f, tRect.y + tRect.height * 0.5f);
        }

        public static Vector3 TopLeft(this RectTransform pTarget)
        {
            Rect tRect = pTarget.rect;
            return Corner(pTarget, tRect.x, tRect.y + tRect.height);
        }

        public static Vector3 TopRight(this RectTransform pTarget)
        {
            Rect tRect = pTarget.rect;
            return Corner(pTarget, tRect.x + tRect.width, tRect.y + tRect.height);
        }

        public static Vector3 BotLeft(this RectTransform pTarget)
        {
            Rect tRect = pTarget.rect;
            return Corner(pTarget, tRect.x, tRect.y);
        }

        public static void SetY(this RectTransform pTarget, float pY)
        {
            Vector2 tPosition = pTarget.anchoredPosition;
            tPosition.y = pY;
            pTarget.anchoredPosition = tPosition;
        }

        // A point of the rect (relative to its pivot) in the parent's space.
        private static Vector3 Corner(RectTransform pTarget, float pX, float pY)
        {
            Vector3 tScale = pTarget.localScale;
            return pTarget.localPosition + new Vector3(pX * tScale.x, pY * tScale.y, 0f);
        }
    }
}
