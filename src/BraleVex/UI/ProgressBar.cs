using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    // A rank bar: the rank, and the progress towards the next one as the fill of imgProgressValue and as
    // "value/total". Each value set shows at once.
    public class ProgressBar : MonoBehaviour
    {
        public Image imgBackground;
        public Image imgProgressValue;

        [SerializeField] private TextMeshProUGUI mTxtRank;
        [SerializeField] private TextMeshProUGUI mTxtProgressValue;

        protected float mMinFill;
        private int mRank;
        private float mValue;
        private float mTotal;

        public int rank
        {
            get { return mRank; }
            set
            {
                mRank = value;
                UpdateDisplay();
            }
        }

        public float value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                UpdateDisplay();
            }
        }

        public float total
        {
            get { return mTotal; }
            set
            {
                mTotal = value;
                UpdateDisplay();
            }
        }

        // Some progress shows at least mMinFill of the bar; none shows nothing.
        private void UpdateDisplay()
        {
            // A total of zero or less gives an empty bar instead of a division by zero, and a
            // value above the total clamps to full. Example: 1/20 is 0.05, which shows as 0.1 when
            // mMinFill is 0.1.
            float tRatio = mTotal > 0 ? Mathf.Clamp01(mValue / mTotal) : 0f;
            if (imgProgressValue != null)
            {
                imgProgressValue.fillAmount = tRatio > 0 ? Mathf.Max(tRatio, mMinFill) : 0f;
            }
            if (mTxtRank != null)
            {
                mTxtRank.text = mRank.ToString();
            }
            if (mTxtProgressValue != null)
            {
                // The text shows the raw values unclamped, so it can read 12/10 while the bar is
                // full.
                mTxtProgressValue.text = string.Format("{0}/{1}", mValue, mTotal);
            }
        }
    }
}
