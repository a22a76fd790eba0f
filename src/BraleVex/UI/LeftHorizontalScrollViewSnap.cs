using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    // A horizontal scroll view that stops with an item's left edge at its left side; Init gives it the items
    // and shows the first.
    public class LeftHorizontalScrollViewSnap : MonoBehaviour
    {
        [SerializeField] private ScrollRect mScrollRect;

        private RectTransform[] mItems;

        public void Init(RectTransform[] pItems)
        {
            mItems = pItems;
            if (mItems.Length > 0)
            {
                SnapTo(0);
            }
        }

        private void SnapTo(int pIndex)
        {
            RectTransform tItem = mItems[pIndex];
            RectTransform tContent = mScrollRect.content;
            // Left edge of the item in content space: anchored x minus the pivot's share of the
            // width. x 300, pivot 0.5 and width 200 give 200, so the content moves to -200.
            float tLeft = tItem.anchoredPosition.x - tItem.pivot.x * tItem.rect.width;
            // Stops any remaining scroll velocity so it does not carry the content past the
            // snapped position.
            mScrollRect.StopMovement();
            tContent.anchoredPosition = new Vector2(-tLeft, tContent.anchoredPosition.y);
        }
    }
}
