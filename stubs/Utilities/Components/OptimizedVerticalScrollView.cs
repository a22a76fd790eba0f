// Stand-in for Utilities.Components.OptimizedVerticalScrollView (the maker's general Unity utility library):
// a vertical list of `total` rows that keeps only as many row objects as the viewport can show (plus two) and
// hands them the data indexes that are in view as the content moves. Rows are copies of a row prefab (or of
// the first row found under the content), one row height apart from the top of the content.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Utilities.Components
{
    public class OptimizedVerticalScrollView : MonoBehaviour
    {
        public ScrollRect scrollView;
        public RectTransform content;
        public int total;

        [SerializeField] private OptimizedScrollItem mItemPrefab;
        [SerializeField] private float mSpacing;

        private readonly List<OptimizedScrollItem> mItems = new List<OptimizedScrollItem>();
        private float mShownContentY = float.NaN;

        // pResetPosition: back to the top of the list.
        public void Initialize(int pTotal, bool pResetPosition = false)
        {
            FindParts();
            total = Mathf.Max(0, pTotal);
            float tStep = Step();
            Vector2 tSize = content.sizeDelta;
            tSize.y = total * tStep;
            content.sizeDelta = tSize;
            int tNeeded = total;
            float tViewHeight = ViewportHeight();
            if (tViewHeight > 0f)
            {
                tNeeded = Mathf.Min(total, Mathf.CeilToInt(tViewHeight / tStep) + 2);
            }
            while (mItems.Count < tNeeded && mItemPrefab != null)
            {
                OptimizedScrollItem tItem = Instantiate(mItemPrefab, content);
                tItem.mIndex = -1;
                mItems.Add(tItem);
            }
            for (int i = 0; i < mItems.Count; i++)
            {
                mItems[i].gameObject.SetActive(i < tNeeded);
            }
            if (pResetPosition)
            {
                SetContentY(0f);
            }
            RefreshVisible();
        }

        // Every row in view loads its content again.
        public void RefreshVisible()
        {
            ShowRows(true);
        }

        public void MoveToTargetIndex(int pIndex)
        {
            FindParts();
            if (scrollView != null)
            {
                scrollView.StopMovement();
            }
            float tMaxY = Mathf.Max(0f, total * Step() - ViewportHeight());
            SetContentY(Mathf.Clamp(pIndex * Step(), 0f, tMaxY));
            ShowRows(false);
        }

        // The rows in use, in the order of their data indexes.
        public List<OptimizedScrollItem> GetListItem()
        {
            List<OptimizedScrollItem> tRows = mItems.FindAll(i => i != null && i.gameObject.activeSelf);
            tRows.Sort((a, b) => a.mIndex.CompareTo(b.mIndex));
            return tRows;
        }

        private void LateUpdate()
        {
            if (content != null && content.anchoredPosition.y != mShownContentY)
            {
                ShowRows(false);
            }
        }

        private void FindParts()
        {
            if (scrollView == null)
            {
                scrollView = GetComponent<ScrollRect>();
            }
            if (content == null && scrollView != null)
            {
                content = scrollView.content;
            }
            if (mItemPrefab == null && content != null)
            {
                // A row left under the content serves as the template and as the first row.
                mItemPrefab = content.GetComponentInChildren<OptimizedScrollItem>(true);
                if (mItemPrefab != null)
                {
                    mItems.Add(mItemPrefab);
                }
            }
        }

        private float Step()
        {
            float tHeight = mItemPrefab != null ? ((RectTransform)mItemPrefab.transform).rect.height : 0f;
            return Mathf.Max(1f, tHeight + mSpacing);
        }

        private float ViewportHeight()
        {
            RectTransform tViewport = scrollView != null ? scrollView.viewport : null;
            if (tViewport == null)
            {
                tViewport = transform as RectTransform;
            }
            return tViewport != null ? tViewport.rect.height : 0f;
        }

        private void SetContentY(float pY)
        {
            Vector2 tPosition = content.anchoredPosition;
            tPosition.y = pY;
            content.anchoredPosition = tPosition;
        }

        // Gives the rows in use the indexes from the first one in view on; pReload reloads unchanged ones too.
        private void ShowRows(bool pReload)
        {
            if (content == null)
            {
                return;
            }
            mShownContentY = content.anchoredPosition.y;
            List<OptimizedScrollItem> tRows = mItems.FindAll(i => i != null && i.gameObject.activeSelf);
            float tStep = Step();
            int tFirst = Mathf.Clamp(Mathf.FloorToInt(mShownContentY / tStep), 0, Mathf.Max(0, total - tRows.Count));
            for (int i = 0; i < tRows.Count; i++)
            {
                int tIndex = tFirst + i;
                RectTransform tRect = (RectTransform)tRows[i].transform;
                tRect.anchoredPosition = new Vector2(tRect.anchoredPosition.x, -tIndex * tStep);
                if (pReload)
                {
                    tRows[i].mIndex = -1;
                }
                if (tRows[i].mIndex != tIndex)
                {
                    tRows[i].UpdateContent(tIndex);
                    tRows[i].mIndex = tIndex;
                }
            }
        }
    }
}
