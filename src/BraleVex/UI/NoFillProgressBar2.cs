using TMPro;
using UnityEngine;
using Utilities.Common;

namespace BraleVex.UI
{
    // A progress bar drawn by the width of its bar image (no fill) with its text: "value/total", or, counting
    // down, the time left (total - value seconds). Each value set shows at once; its owner may write the text
    // over until the next one.
    public class NoFillProgressBar2 : MonoBehaviour
    {
        public TextMeshProUGUI txtProgessValue;
        public bool isTimeCountdown;
        public float minFill;

        [SerializeField] private RectTransform mRectBar;

        /// <summary>
        /// -1 means the full width has not been read yet. The first update takes the bar's width at
        /// that moment as full, so the bar must be at full width then.
        /// </summary>
        private float mFullWidth = -1f;
        private float mValue;
        private float mTotal;

        public float value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                ManualUpdateDisplay();
            }
        }

        public float total
        {
            get { return mTotal; }
            set
            {
                mTotal = value;
                ManualUpdateDisplay();
            }
        }

        public void Active(bool pActive)
        {
            gameObject.SetActive(pActive);
        }

        public void ManualUpdateDisplay()
        {
            // A total of 0 or less gives an empty bar. E.g. value 30, total 120 gives 0.25; a
            // 200-wide bar becomes 50, or 10 if minFill is 0.05.
            float tRatio = mTotal > 0 ? Mathf.Clamp01(mValue / mTotal) : 0f;
            if (mRectBar != null)
            {
                if (mFullWidth < 0)
                {
                    mFullWidth = mRectBar.sizeDelta.x;
                }
                mRectBar.sizeDelta = new Vector2(mFullWidth * Mathf.Max(tRatio, minFill), mRectBar.sizeDelta.y);
            }
            if (txtProgessValue != null)
            {
                // E.g. total 3600, value 1200 shows 2400 seconds left. The time never goes below
                // zero, and fractions are dropped.
                txtProgessValue.text = isTimeCountdown
                    ? ((long)Mathf.Max(mTotal - mValue, 0f)).FormatHHMMss(false)
                    : string.Format("{0}/{1}", mValue, mTotal);
            }
        }
    }
}
