// Stand-in for Utilities.Common.ImageExtension (the maker's general Unity utility library): sizing an
// image to its sprite: the sprite's size in pixels, fitted into a box, or stretched to a width with the
// sprite's proportions.
using UnityEngine;
using UnityEngine.UI;

namespace Utilities.Common
{
    public static class ImageExtension
    {
        // No art ships: a sprite that isn't there measures nothing.
        public static Vector2 NativeSize(this Sprite pSprite)
        {
            if (pSprite == null)
            {
                return Vector2.zero;
            }
            Rect tRect = pSprite.rect;
            return new Vector2(tRect.width, tRect.height);
        }

        // The sprite's size, scaled down (never up) to fit in pMaxSize.
        public static void SetNativeSize(this Image pImage, Vector2 pMaxSize)
        {
            if (pImage.sprite == null)
            {
                return;
            }
            Vector2 tSize = pImage.sprite.NativeSize();
            float tScale = Mathf.Min(1f, Mathf.Min(FitScale(tSize.x, pMaxSize.x), FitScale(tSize.y, pMaxSize.y)));
            pImage.rectTransform.sizeDelta = tSize * tScale;
        }

        // pWidth wide with the sprite's proportions (pPreferNative: no wider than the sprite itself).
        public static Vector2 SketchWidth(this Image pImage, float pWidth, bool pPreferNative = false)
        {
            return pImage.SketchOnlyWidth(pWidth, float.MaxValue, pPreferNative);
        }

        // As SketchWidth, made smaller again if it would be higher than pMaxHeight.
        public static Vector2 SketchOnlyWidth(this Image pImage, float pWidth, float pMaxHeight, bool pPreferNative = false)
        {
            if (pImage.sprite == null)
            {
                return pImage.rectTransform.sizeDelta;
            }
            Vector2 tNative = pImage.sprite.NativeSize();
            float tScale = FitScale(tNative.x, pWidth);
            if (pPreferNative)
            {
                tScale = Mathf.Min(tScale, 1f);
            }
            tScale = Mathf.Min(tScale, FitScale(tNative.y, pMaxHeight));
            Vector2 tSize = tNative * tScale;
            pImage.rectTransform.sizeDelta = tSize;
            return tSize;
        }

        private static float FitScale(float pSize, float pRoom)
        {
            return pSize > 0f ? pRoom / pSize : 1f;
        }
    }
}
