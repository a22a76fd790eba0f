// Stand-in for Utilities.Components.HorizontalAlignmentUI (the maker's general Unity utility library): lines
// up its active children side by side, centred on itself, each sliding to its place with a tween.
using UnityEngine;

namespace Utilities.Components
{
    public class HorizontalAlignmentUI : MonoBehaviour
    {
        [SerializeField] private float mSpacing;
        [SerializeField] private float mTweenTime = 0.25f;

        public void AlignByTweener()
        {
            float tTotalWidth = -mSpacing;
            foreach (Transform tChild in transform)
            {
                if (tChild.gameObject.activeSelf)
                {
                    tTotalWidth += Width(tChild) + mSpacing;
                }
            }
            float tLeft = -Mathf.Max(0f, tTotalWidth) * 0.5f;
            foreach (Transform tChild in transform)
            {
                if (!tChild.gameObject.activeSelf)
                {
                    continue;
                }
                RectTransform tRect = tChild as RectTransform;
                float tPivotX = tRect != null ? tRect.pivot.x : 0.5f;
                Vector3 tTarget = tChild.localPosition;
                tTarget.x = tLeft + Width(tChild) * tPivotX;
                LeanTween.cancel(tChild.gameObject);
                LeanTween.moveLocal(tChild.gameObject, tTarget, mTweenTime);
                tLeft += Width(tChild) + mSpacing;
            }
        }

        private static float Width(Transform pChild)
        {
            RectTransform tRect = pChild as RectTransform;
            return tRect != null ? tRect.rect.width * tRect.localScale.x : 0f;
        }
    }
}
