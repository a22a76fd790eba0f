/*
 * Shows the detail board for one selected artifact slot. Init binds the board to the slot's data,
 * and Refresh copies the name, rarity, bonus, power, icon, roll price and roll availability into
 * the child widgets. The reroll button opens a popup on the main panel. Each frame, Update resizes
 * the board to its content and keeps it under the slot's row through a placeholder rect inserted
 * into the row's parent. While enabled, it listens for changes to currency 2 to re-check the
 * price; disabling drops the slot and its change subscription, so Init must be called again after
 * re-enabling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using ralderix;
using Utilities.Common;

namespace BraleVex.UI
{
    public class ArtifactInfoBoard : MonoBehaviour
    {
        [SerializeField]
        private ArtifactInfoShow mArtifactInfoShow;
        [SerializeField]
        private BuyButtonTMP mBtnReroll;
        [SerializeField]
        private RectTransform mIndicator;
        [SerializeField]
        private RectTransform mContent;
        [SerializeField]
        private RectTransform mRectFollowing;

        /// <summary>
        /// Slot currently shown; it is set only by Init and cleared in OnDisable.
        /// </summary>
        private ArtifactSlotDisplay mArtifactSlot;
        private RectTransform mRect;

        /// <summary>
        /// Current height of the board rect, which Update keeps equal to the content height.
        /// </summary>
        public float Height
        {
            get
            {
                return mRect.rect.height;
            }
        }

        public BuyButtonTMP BtnReroll
        {
            get
            {
                return mBtnReroll;
            }
        }

        void Start()
        {
            mRect = this.GetComponent<RectTransform>();

            // Start runs once per component, so the click handler is attached only once even
            // though the board is enabled and disabled many times.
            mBtnReroll.onClick.AddListener(OnBtnReroll_Pressed);

            // The button shows the icon of currency 2, the same id that OnHolyDropChanged watches.
            mBtnReroll.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(2);
        }

        private void OnEnable()
        {
            RGame.addListener<CurrencyChangeEvent>(OnHolyDropChanged);
            // The placeholder is shown together with the board, so the layout under the slot row
            // makes room for it.
            mRectFollowing.SetActive(true);

            // FIX UI TRANSFORMATIONS MISPLACED
            mContent.SetActive(false);
            mIndicator.SetActive(false);

            // Content and indicator are shown again after a 0.03 second delay rather than in the
            // same frame as the enable.
            WaitUtil.Start(0.03f, (float delta) =>
            {
                mContent.SetActive(true);
                mIndicator.SetActive(true);
            });
        }

        private void OnDisable()
        {
            RGame.removeListener<CurrencyChangeEvent>(OnHolyDropChanged);
            mRectFollowing.SetActive(false);
            mContent.SetActive(false);
            mIndicator.SetActive(false);
            // The null check lets the board be disabled before Init has ever bound a slot.
            if (mArtifactSlot != null)
            {
                mArtifactSlot.data.onChanged -= onChanged;
            }
            mArtifactSlot = null;
        }

        /// <summary>
        /// Runs every frame and reads mArtifactSlot through RefreshPosition, so Init must have
        /// bound a slot before the board's first Update while enabled.
        /// </summary>
        private void Update()
        {
            // Height follows the content every frame, while the width is kept as it is.
            mRect.sizeDelta = new Vector2(mRect.sizeDelta.x, mContent.rect.height);
            RefreshPosition();
        }

        public void Init(ArtifactSlotDisplay pArtifactSlot)
        {
            // Init can run before Start has cached the rect, so the rect is fetched here as well.
            if (mRect == null)
            {
                mRect = this.GetComponent<RectTransform>();
            }

            // Unhooks the previous slot so that its data changes no longer refresh this board.
            if (mArtifactSlot != null)
            {
                mArtifactSlot.data.onChanged -= onChanged;
            }
            mArtifactSlot = pArtifactSlot;
            mArtifactSlot.data.onChanged += onChanged;
            Refresh();

            RefreshPosition();
        }

        /// <summary>
        /// Moves mRectFollowing into the row's parent, directly after the slot's row, and gives it
        /// the board's size so the layout leaves room under that row; the board is then placed at
        /// the placeholder's position. Example: a row at sibling index 4 puts the placeholder at
        /// index 5.
        /// </summary>
        private void RefreshPosition()
        {
            // Set position follow artifact slot
            var sibling = mArtifactSlot.row.transform.GetSiblingIndex();
            mRectFollowing.transform.SetParent(mArtifactSlot.row.transform.parent);
            mRectFollowing.transform.SetSiblingIndex(sibling + 1);
            mRectFollowing.sizeDelta = mRect.sizeDelta;
            transform.position = mRectFollowing.transform.position;

            // Set indicator under artifact slot
            var indicatorPos = mIndicator.position;
            // Only x follows the slot, so the indicator keeps its own height and lines up with the
            // slot inside its row.
            indicatorPos.x = mArtifactSlot.transform.position.x;
            mIndicator.position = indicatorPos;
        }

        private void Refresh()
        {
            ArtifactData data = mArtifactSlot.data;

            // Myth artifacts are upgraded instead of rerolled; the button label here and the popup
            // chosen in OnBtnReroll_Pressed follow the same check.
            if (data.IsMyth())
            {
                mBtnReroll.labelTMP.text = "UPGRADE";
            }
            else
            {
                mBtnReroll.labelTMP.text = "REROLL";
            }

            mArtifactInfoShow.SetInfo(
                data.GetName(),
                data.rarity,
                data.GetBonusDescription(true),
                Utils.formatUnit(data.qualityPower),
                data.GetIcon());
            mBtnReroll.txtPrice.text = Utils.formatUnit(data.GetRollCost());
            mBtnReroll.enabledExt = data.CanRoll();
        }

        /// <summary>
        /// Hooked to the slot data in Init, so any change to that data redraws the whole board.
        /// </summary>
        private void onChanged()
        {
            Refresh();
        }

        private void OnBtnReroll_Pressed()
        {
            if (mArtifactSlot.data.IsMyth())
            {
                MainPanel.instance.ArtifactPanel.ShowRollPopup(mArtifactSlot);
            }
            else
            {
                MainPanel.instance.ArtifactPanel.ShowRerollPopup(mArtifactSlot);
            }
        }

        /// <summary>
        /// Changes to other currencies are ignored.
        /// </summary>
        private void OnHolyDropChanged(CurrencyChangeEvent e)
        {
            if (e.currencyId == 2)
            {
                CheckPrice();
            }
        }

        /// <summary>
        /// Re-evaluates only the button state, and leaves the button disabled when no slot or data
        /// is bound.
        /// </summary>
        private void CheckPrice()
        {
            var canRoll = false;
            if (mArtifactSlot != null)
            {
                canRoll = mArtifactSlot.data != null ? mArtifactSlot.data.CanRoll() : false;
            }

            mBtnReroll.enabledExt = canRoll;
        }
    }
}
