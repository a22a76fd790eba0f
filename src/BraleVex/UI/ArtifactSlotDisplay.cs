/*
 * Shows one artifact slot in one of several states, all chosen in Refresh from its data and flags.
 * The states are an empty placeholder, a buyable empty normal slot, the locked slot whose id
 * equals the panel's firstLockSlotId (shown with a roll button), and an unlocked artifact with its
 * rarity background, icon and power. Button presses are forwarded to the artifact panel reached
 * through MainPanel.instance. Currency events keep the buy and roll buttons' enabled state current
 * while the slot is enabled.
 */
using ralderix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class ArtifactSlotDisplay : MonoBehaviour
    {
        [SerializeField] private GameObject mPowerShow;

        [SerializeField] private GameObject mAvailableSlotBg;
        [SerializeField] private GameObject mBuyableSlotBg;
        [SerializeField] private GameObject mWaitSlotBg;
        [SerializeField] private Image mImgRarityBg;
        [SerializeField] private Image mImgIcon;
        [SerializeField] private TextMeshProUGUI mTxtPower;

        [SerializeField] private ExtButton mBtnShowInfo;
        [SerializeField] private BuyButtonTMP mBtnBuySlot;
        [SerializeField] private BuyButtonTMP mBtnRollArtifact;

        private bool mIsMythSlot;

        public bool buyableSlot { get; private set; }
        public ArtifactData data { get; private set; }
        public ArtifactRow row { get; private set; }
        public GameData gameData => GameData.getInstance();
        public ExtButton BtnInfo => mBtnShowInfo;
        public ExtButton BtnBuySlot => mBtnBuySlot;
        public ExtButton BtnRoll => mBtnRollArtifact;
        
    #region INIT

        void Start()
        {
            mBtnShowInfo.onClick.AddListener(BtnShowInfo_Pressed);
            mBtnBuySlot.onClick.AddListener(BtnBuySlot_Pressed);
            mBtnRollArtifact.onClick.AddListener(BtnRollArtifact_Pressed);
            // Icon ids 1 and 2 match the currency ids that OnCurrencyChange checks for the buy and
            // roll buttons.
            mBtnBuySlot.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(1, false);
            mBtnRollArtifact.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(2, false);
        }

        private void OnEnable()
        {
            // Subscribed on enable and removed on disable, so inactive pooled slots do not react
            // to currency changes.
            RGame.addListener<CurrencyChangeEvent>(OnCurrencyChange);
        }

        private void OnDisable()
        {
            RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChange);
        }

        /// <summary>
        /// Stores everything Refresh depends on; the row is kept so ShowInfo can scroll to it.
        /// </summary>
        public void Init(bool pIsMythSlot, bool pBuyableSlot, ArtifactData pArtifactData, ArtifactRow pRow)
        {
            this.buyableSlot = pBuyableSlot;
            this.data = pArtifactData;
            this.row = pRow;
            mIsMythSlot = pIsMythSlot;
            Refresh();
        }
        
    #endregion

        public void Refresh()
        {
            // Everything is hidden first, so each state below turns on only its own parts and a
            // reused slot shows nothing left over from its earlier state.
            mAvailableSlotBg.SetActive(false);
            mBuyableSlotBg.SetActive(false);
            mWaitSlotBg.SetActive(false);
            mBtnRollArtifact.SetActive(false);
            mBtnBuySlot.SetActive(false);
            mPowerShow.SetActive(false);
            ArtifactGroup artifactGroup = gameData.artifactGroup;
            if (data == null)
            {
                mBtnShowInfo.enabled = false;
                mImgRarityBg.SetActive(false);
                mImgIcon.SetActive(false);
                // An empty slot that is not buyable shows the wait background. An empty mythical
                // slot never gets a buy button, even when flagged buyable.
                mWaitSlotBg.SetActive(!buyableSlot);

                if (!mIsMythSlot)
                {
                    if (buyableSlot)
                    {
                        var slotPrice = artifactGroup.GetNewSlotCost(mIsMythSlot);
                        bool canBuy = artifactGroup.CanBuyMoreSlot(mIsMythSlot);
                        mBtnBuySlot.SetActive(true);
                        mBtnBuySlot.txtPrice.text = slotPrice.ToString();
                        mBtnBuySlot.enabledExt = canBuy;

                        mBuyableSlotBg.SetActive(true);
                    }
                    else
                    {
                        mBtnBuySlot.SetActive(false);
                        mBuyableSlotBg.SetActive(false);
                    }
                }

                return;
            }

            mAvailableSlotBg.SetActive(true);
            mBtnShowInfo.enabled = true;
            mImgRarityBg.SetActive(false);
            mImgIcon.SetActive(false);

            // A locked artifact is given the roll button only if it is the first locked slot; any
            // other locked one shows just the available background.
            if (!data.IsUnlock() && data.getId() == MainPanel.instance.ArtifactPanel.firstLockSlotId)
            {
                string rollCost = data.GetRollCost().formatUnit();
                mBtnRollArtifact.txtPrice.text = rollCost;
                mBtnRollArtifact.SetActive(true);
                mBtnRollArtifact.enabledExt = data.CanRoll();
            }
            else if (data.IsUnlock())
            {
                mImgRarityBg.SetActive(true);
                mImgRarityBg.sprite = GeneralSetting.instance.GetRarityArtifactBg(data.rarity);
                mPowerShow.SetActive(true);
                mTxtPower.text = data.qualityPower.formatUnit();
                mImgIcon.SetActive(true);
                mImgIcon.sprite = data.GetIcon();
            }
        }

        internal TextMeshProUGUI GetPowerText()
        {
            return mTxtPower;
        }

        public void SetData(ArtifactData pData)
        {
            data = pData;
            Refresh();
        }

        #region BUTTON HANDLING

        private void BtnShowInfo_Pressed()
        {
            // Ignored for empty slots and for artifacts with a roll count of 0.
            if (data == null || data.rollCount == 0)
            {
                return;
            }
            MainPanel.instance.ArtifactPanel.ShowInfo(this, row);
        }

        private void BtnBuySlot_Pressed()
        {
            MainPanel.instance.ArtifactPanel.BuyNewSlot(this, mIsMythSlot);
        }

        private void BtnRollArtifact_Pressed()
        {
            MainPanel.instance.ArtifactPanel.StartRolling(this);
        }

        private void OnCurrencyChange(CurrencyChangeEvent e)
        {
            // Only currency ids 1 and 2 matter here. A slot without data never enables its roll
            // button. Both buttons' enabled state is updated even while they are hidden.
            if (e.currencyId == 2)
            {
                bool canRoll = data != null ? data.CanRoll() : false;
                mBtnRollArtifact.enabledExt = canRoll;
            }
            else if (e.currencyId == 1)
            {
                bool canBuy = gameData.artifactGroup.CanBuyMoreSlot(mIsMythSlot);
                mBtnBuySlot.enabledExt = canBuy;
            }
        }

        #endregion
    }
}
