/*
 * Shows a pop-up of currency gains that slides in, adds up changes made while it is visible, and
 * slides out after mDisplayTime. Each DisplayChange activates the object, which resets the totals
 * and plays the slide-in on first activation, adds the value, and starts a countdown that calls
 * Hide. The text can show the currency's whole balance, a count-up from the old total to the new
 * one, or the running total with a sign, depending on the serialized flags. A separate offset
 * total is kept for other code and is reset at the same times.
 */
using UnityEngine.UI;
using UnityEngine;
using RUI = ralderix.UIHelper;
using Utilities.Inspector;
using Utilities.Common;
using ralderix;
using System;

using TMPro;

namespace BraleVex.UI
{
    public class CurrencyUpdateDisplay : MonoBehaviour
    {
        [SerializeField] private bool                       showTotalOnly;
        [SerializeField] private bool                       disableNegative;
        [SerializeField] private bool                       enableTextFX;

        [SerializeField] private GameObject                 mContent;
        [SerializeField] private Vector2                    mPositionStartAnimation;
        [SerializeField] private Vector2                    mPositionEndAnimation;
        [SerializeField] private TextMeshProUGUI            mTxtAmount;
        [SerializeField] private Image                      mImgCurrencyIcon;
        [SerializeField] private float                      mDisplayTime            = 3f;

        public int currencyType { get; private set; }

        private BigNumberAlpha mTotalValueBig = new BigNumberAlpha();
        private BigNumberAlpha mTotalOffset = new BigNumberAlpha();
        private RectTransform   mRect;

        #region Life cycle
        /// <summary>
        /// Totals restart each time the pop-up becomes active, so sums never carry over from an
        /// earlier showing.
        /// </summary>
        private void OnEnable()
        {
            mTotalValueBig = new BigNumberAlpha();
            mTotalOffset = new BigNumberAlpha();
            Show();
        }

        private void OnDisable()
        {
            // Tweens are keyed on these objects, so cancelling them stops the slides and the
            // count-up.
            LeanTween.cancel(mContent);
            LeanTween.cancel(mTxtAmount.gameObject);
            mTotalValueBig = new BigNumberAlpha();
            mTotalOffset = new BigNumberAlpha();
        }
        #endregion

        #region Public methods
        public void Init(int pCurrencyType)
        {
            currencyType = pCurrencyType;
            mImgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(currencyType, false);
            mImgCurrencyIcon.SetNativeSize();
        }

        public void DisplayChange(long pValue)
        {
            DisplayChange(new BigNumberAlpha(pValue));
        }

        public void DisplayChange(BigNumberAlpha pValue)
        {
            // Negative changes are dropped unless disableNegative is set.
            if (!disableNegative && pValue.CompareTo(0) < 0)
            {
                return;
            }

            // If the object was inactive, this triggers OnEnable, which clears the totals before
            // AddValue runs.
            gameObject.SetActive(true);
            AddValue(pValue);
            WaitUtilNoChange();
        }

        public TextMeshProUGUI GetAmountText()
        {
            return mTxtAmount;
        }

        #endregion

        #region Un-public methods

        private void Hide()
        {
            LeanTween.cancel(mContent);
            // Keyed on mContent like Show, so a hide cancels any slide-in still running.
            LeanTween.value(mContent, mPositionEndAnimation, mPositionStartAnimation, 0.25f)
                     .setOnUpdate((Vector2 position) =>
                                  {
                                      mRect.anchoredPosition = position;
                                  })
                     .setOnComplete(() =>
                                    {
                                        gameObject.SetActive(false);
                                    });
        }


        private void Show()
        {
            if(mRect == null)
            {
                mRect = mContent.GetComponent<RectTransform>();
            }

            mRect.anchoredPosition = mPositionStartAnimation;
            LeanTween.cancel(mContent);

            LeanTween.value(mContent, mPositionStartAnimation, mPositionEndAnimation, 0.25f)
                     .setOnUpdate((Vector2 position) =>
                                  {
                                      mRect.anchoredPosition = position;
                                  });
        }

        private void WaitUtilNoChange()
        {
            // The countdown is keyed by this component's instance ID, and when it expires Hide
            // slides the pop-up out.
            var cef = new Utilities.Common.WaitUtil.CountdownEvent
            {
                waitTime = mDisplayTime,
                doSomething = (float s) => { Hide(); },
                id = GetInstanceID(),
                unscaledTime = false
            };
            Utilities.Common.WaitUtil.Start(cef);
        }


        void AddValue(BigNumberAlpha pValue)
        {
            // A copy of the total before the addition, which the count-up uses as its starting
            // point.
            BigNumberAlpha totalValueBig = new BigNumberAlpha(mTotalValueBig);
            mTotalValueBig.Add(pValue);

            if(showTotalOnly)
            {
                mTxtAmount.text = GameData.getInstance().currencyGroup.GetValue(currencyType).GetKKKString();
            }
            else if(enableTextFX)
            {

                // Rescales the old total to the new total's power so both tween ends are in the
                // same units; an old readableValue of 5 at pow 3 against a new pow of 6 gives 5 /
                // 10^3 = 0.005.
                float fVal = (totalValueBig.readableValue / Mathf.Pow(10, mTotalValueBig.pow - totalValueBig.pow));
                float fTargetVal = mTotalValueBig.readableValue;
                int fPow = mTotalValueBig.pow;
                // One hundredth of the readable gap, capped at half the display time so that the
                // count-up ends before the pop-up hides.
                float time = (fTargetVal - fVal) * 0.01f;
                if (time > mDisplayTime / 2)
                {
                    time = mDisplayTime / 2;
                }

                bool showTempVal = false;
                // When there was an earlier total, it stays on screen with its sign for 0.5 s
                // before the count-up starts.
                if (totalValueBig.CompareTo(0) != 0)
                {
                    if (totalValueBig.CompareTo(0) < 0)
                    {
                        mTxtAmount.text = "-" + totalValueBig.GetKKKString();
                    }
                    else
                    {
                        mTxtAmount.text = "+" + totalValueBig.GetKKKString();
                    }
                    showTempVal = true;
                }

                LeanTween.cancel(mTxtAmount.gameObject);
                LeanTween.value(mTxtAmount.gameObject, fVal, fTargetVal, time)
                         .setDelay(showTempVal ? 0.5f : 0)
                         .setOnUpdate((float val) =>
                                      {
                                          // Each tweened readable value is rebuilt at the new
                                          // total's power to format it.
                                          BigNumberAlpha lDisplayVal = new BigNumberAlpha(val, fPow);
                                          
                                          if (lDisplayVal.CompareTo(0) < 0)
                                          {
                                              mTxtAmount.text = lDisplayVal.GetKKKString();
                                          }
                                          else
                                          {
                                              mTxtAmount.text = "+" + lDisplayVal.GetKKKString();
                                          }
                                      });
            }
            else
            {
                if (mTotalValueBig.CompareTo(0) < 0)
                {
                    mTxtAmount.text = mTotalValueBig.GetKKKString();
                }
                else
                {
                    mTxtAmount.text = "+" + mTotalValueBig.GetKKKString();
                }
            }
        }

        /// <summary>
        /// Adds to a total that is never displayed here and is cleared on each enable and disable.
        /// </summary>
        internal void AddOffset(BigNumberAlpha pOffsetAmount)
        {
            mTotalOffset.Add(pOffsetAmount);
        }

        internal BigNumberAlpha GetTotalOffset()
        {
            return mTotalOffset;
        }

        #endregion
    }
}
