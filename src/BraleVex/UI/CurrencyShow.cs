/*
 * Shows one currency's amount in a legacy Text and/or a TextMeshPro label, with an icon. Nothing
 * is shown or subscribed until Init gives it a currency type; after that, Refresh writes the
 * current display string and subscribes to CurrencyChangeEvent. The subscription is dropped on
 * disable and restored by the Refresh in OnEnable. When a matching change event arrives, the label
 * is refreshed and a positive gain is shown as a "+amount" text that slides to the right and then
 * hides.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RUI = ralderix.UIHelper;
using Utilities.Inspector;
using Utilities.Common;
using ralderix;
using CursorMode = UnityEngine.CursorMode;

namespace BraleVex.UI
{
    public class CurrencyShow : MonoBehaviour
    {
        [SerializeField] private Image                       mImgCurrencyIcon;
        [SerializeField] private Text                        mTxtValue;
        [SerializeField] private TMPro.TextMeshProUGUI       mTxtValuePro;
        [SerializeField] private List<TMPro.TextMeshProUGUI> mSubTexts;

        /// <summary>
        /// Guards against adding the same listener twice, because Refresh runs on every enable and
        /// every currency change.
        /// </summary>
        private bool          mCreatedEvent;

        public GameData gameData => GameData.getInstance();

        public bool initialized { get; private set; } = false;

        public int currencyType { get; private set; }

        private RectTransform mRectIcon;
        private RectTransform mRectValue;
        /// <summary>
        /// Caches each sub text's RectTransform by instance ID, so repeated pop-ups avoid
        /// GetComponent.
        /// </summary>
        private Dictionary<int, RectTransform> mDictSubTexts = new Dictionary<int, RectTransform>();

        public void Start()
        {
            mSubTexts.Free();
        }

        private void OnEnable()
        {
            // Before Init, currencyType is not yet set, so there is nothing to display.
            if (!initialized)
            {
                return;
            }

            Refresh();
        }

        private void OnDisable()
        {
            DestroyEvents();
        }

        private void OnValueChanged(CurrencyChangeEvent e)
        {
            // All currencies raise the same event type, so changes to other currencies are
            // filtered out here.
            if (e.currencyId != currencyType)
            {
                return;
            }
            Refresh();
            // The big-number amount takes priority, and the long amount is used only when it is
            // null.
            if (e.additionalValueBig != null)
            {
                ShowSubText(e.additionalValueBig);
            }
            else
            {
                ShowSubText((long)e.additionalValue);
            }
        }

        private void CreateEvents()
        {
            if (mCreatedEvent)
            {
                return;
            }

            RGame.addListener<CurrencyChangeEvent>(OnValueChanged);
            mCreatedEvent = true;
        }

        private void DestroyEvents()
        {
            RGame.removeListener<CurrencyChangeEvent>(OnValueChanged);
            mCreatedEvent = false;
        }

        private void Refresh()
        {
            if (!initialized)
            {
                return;
            }

            var display = gameData.currencyGroup.GetDisplay(currencyType);
            if (mTxtValue != null)
            {
                mTxtValue.text = display;
            }
            if (mTxtValuePro != null)
            {
                mTxtValuePro.text = display;
            }

            // Subscribing here rather than in Init means listening restarts after any disable once
            // the label has been refreshed.
            CreateEvents();
        }

        public void Init(int pCurrencyType)
        {
            initialized = true;
            currencyType = pCurrencyType;
            mImgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(currencyType, true);
            Refresh();
        }

        public RectTransform GetIconRect()
        {
            if (mRectIcon == null)
            {
                mRectIcon = mImgCurrencyIcon.GetComponent<RectTransform>();
            }

            return mRectIcon;
        }

        public RectTransform GetValueRect()
        {
            // The legacy Text rect is preferred; the TextMeshPro rect is used only when no Text is
            // assigned.
            if (mRectValue == null && mTxtValue != null)
            {
                mRectValue = mTxtValue.GetComponent<RectTransform>();
            }
            else if (mRectValue == null && mTxtValuePro != null)
            {
                mRectValue = mTxtValuePro.GetComponent<RectTransform>();
            }

            return mRectValue;
        }

        private void ShowSubText(long pValue)
        {
            // Zero and negative changes show no pop-up, and nothing happens when there are no sub
            // text templates.
            if (mSubTexts.Count > 0 && pValue > 0)
            {
                ShowSubText("+" + pValue.ToString());
            }
        }

        private void ShowSubText(BigNumberAlpha pValue)
        {
            if (mSubTexts.Count > 0 && pValue.CompareTo(0) > 0)
            {
                ShowSubText("+" + pValue.GetKKKString());
            }
        }

        private void ShowSubText(string pValue)
        {
            // mSubTexts[0]'s parent is used, so the list must keep at least one entry, which the
            // Count check in the callers ensures.
            TMPro.TextMeshProUGUI subText = mSubTexts.Obtain(mSubTexts[0].transform.parent, 5);
            RectTransform rectSubText = null;
            if(mDictSubTexts.ContainsKey(subText.GetInstanceID()))
            {
                rectSubText = mDictSubTexts[subText.GetInstanceID()];
            }
            else
            {
                rectSubText = subText.GetComponent<RectTransform>();
                mDictSubTexts.Add(subText.GetInstanceID(), rectSubText);
            }
            
            // Starts from the value label's world position, then shifts right in anchored space
            // past the label's width.
            subText.transform.position = GetValueRect().transform.position;
            Vector3 subTextStartPos = rectSubText.anchoredPosition;
            // Narrow labels get a wider gap: a width of 60 gives 140, while a width of 150 gives
            // 190.
            subTextStartPos.x += (GetValueRect().sizeDelta.x < 100) ? GetValueRect().sizeDelta.x + 80 : GetValueRect().sizeDelta.x + 40;
            rectSubText.anchoredPosition = subTextStartPos;
            Vector3 subTextEndPos = subTextStartPos;
            subTextEndPos.x += 60;
            subText.text = pValue;
            subText.SetActive(true);
            // Slides the text 60 units right over one second and then deactivates it.
            LeanTween.value(0, 1f, 1f)
                     .setOnUpdate((float lerp) =>
                                  {
                                      Vector3 pos         = Vector3.Lerp(subTextStartPos, subTextEndPos, lerp);
                                      rectSubText.anchoredPosition = pos;
                                  })
                     .setOnComplete(() =>
                                    {
                                        subText.SetActive(false);
                                    });
        }
    }
}
