/*
 * Drives the casino screen, where a gem-priced roll spins every unlocked roulette and the rewards
 * are collected once all have stopped. Start wires the buttons, scales the roulette followers to
 * the screen aspect and loads each roulette's rewards. The count of active roulettes comes from
 * the casino data when the panel is enabled and is written back when it is disabled. Each
 * completed roll adds one more active roulette, up to the number of followers. Update reasserts
 * the sorting orders every frame so roulettes, underlayers, banners, the black layer and
 * sub-panels stack in a fixed order above the panel canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Utilities.Common;

namespace BraleVex.UI
{
    public class CasinoPanel : BraleVexBasePanel
    {
        [SerializeField] private SkeletonGraphic mMegaBanner;
        [SerializeField] private RouletteFollower[] mRoulleteAttachers;
        [SerializeField] private BuyButtonTMP mBtnRoll;
        [SerializeField] private Button mBtnDetail;
        [SerializeField] private Button mBtnBlackLayer;
        [SerializeField] private Canvas mBlackLayerCanvas;
        [SerializeField] private CurrencyShow mGemShow;

        [Header("*Sub Panel/Popup")]
        [SerializeField] private CasinoRatioDetailPopup mRatiosPopupPrefab;

        [Header("*For sorting order")]
        [SerializeField] private Canvas[] mMegaBannerCanvases;
        [SerializeField] private Canvas[] mFrameCanvases;
        [SerializeField] private Canvas[] mSptupidUnderLayers;

        private List<RewardInfo> mAllRewards = new List<RewardInfo>();
        private CasinoRatioDetailPopup mRatiosPopup;

        /// <summary>
        /// mIsRolling blocks a second roll until IECollectRewards finishes, and it also disables
        /// the roll button.
        /// </summary>
        private bool mIsRolling;
        /// <summary>
        /// Number of roulettes, counted from the first, that show rewards and spin. It is kept
        /// between 0 and the follower count.
        /// </summary>
        private int mActiveRolette;
        /// <summary>
        /// Set only by Init. Until then OnEnable and OnDisable do nothing, so an enable before Init
        /// neither loads nor saves the roulette count.
        /// </summary>
        private bool mInitialized;

        public GameData GameData => GameData.getInstance();

        /// <summary>
        /// The offsets are relative to the panel canvas. Roulette items use base+1 to base+3
        /// through RouletteController.SetSortingOrder, followed by the underlayers (+3), banner and
        /// frames (+4), the black layer (+5) and opened sub-panels (+6).
        /// </summary>
        private int mRouletteOrder => canvas.sortingOrder;
        private int mUnderlayerOrder => canvas.sortingOrder + 3;
        private int mBannerOrder => canvas.sortingOrder + 4;
        private int mBlackLayerOrder => canvas.sortingOrder + 5;
        private int mSubPanelOrder => canvas.sortingOrder + 6;

        private void Start()
        {
            mGemShow.Init(Currency.GEM);

            mBtnRoll.onClick.AddListener(OnBtnRoll_Pressed);
            mBtnRoll.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(Currency.GEM, false);

            mBtnDetail.onClick.AddListener(OnBtnDetail_Pressed);

            // Ratio is the current aspect divided by 16:9, capped at 1. A 4:3 screen gives
            // 1.333/1.778 = 0.75, and anything wider than 16:9 gives 1, so the roulettes only ever
            // shrink.
            float recommendAspectRatio = 1280f / 720f;
            float aspect = Camera.main.aspect / recommendAspectRatio;
            aspect = aspect > 1f ? 1f : aspect;
            for (int indx = 0; indx < mRoulleteAttachers.Length; indx++)
            {
                mRoulleteAttachers[indx].Init(Camera.main, Camera.main, aspect);
            }

            mMegaBanner.Play("textIdle", true);
            // Uses whatever mActiveRolette holds at this point; in Unity OnEnable runs before
            // Start, so the value is the loaded count only if Init ran before the first enable,
            // otherwise 0 and every roulette starts locked.
            InitRoulletes();
        }

        private void OnEnable()
        {
            if (!mInitialized)
                return;

            mMegaBanner.Play("textIdle", true);

            mActiveRolette = GameData.casinoGroup.NumberOfRoulettes;
            // A saved count larger than the number of followers is clamped so that index checks
            // against the followers stay in range.
            if (mActiveRolette > mRoulleteAttachers.Length)
                mActiveRolette = mRoulleteAttachers.Length;

            mIsRolling = false;
            ValidateRollingButton();
            RefreshActiveRoulettes();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (!mInitialized)
                return;

            if (mActiveRolette > mRoulleteAttachers.Length)
                mActiveRolette = mRoulleteAttachers.Length;

            // Saves the current count so it is restored the next time the panel is enabled.
            GameData.casinoGroup.SetNumberOfRoulette(mActiveRolette);
        }

        private void Update()
        {
            // Reapplied every frame so any change to the panel canvas order carries over to the
            // roulettes, which render outside this canvas.
            for (int indx = 0; indx < mRoulleteAttachers.Length; indx++)
            {
                mRoulleteAttachers[indx].rouletteController.SetSortingOrder(mRouletteOrder);
            }

            for (int indx = 0; indx < mFrameCanvases.Length; indx++)
            {
                mFrameCanvases[indx].sortingOrder = mBannerOrder;
            }

            for (int indx = 0; indx < mMegaBannerCanvases.Length; indx++)
            {
                mMegaBannerCanvases[indx].sortingOrder = mBannerOrder;
            }

            for (int indx = 0; indx < mSptupidUnderLayers.Length; indx++)
            {
                mSptupidUnderLayers[indx].sortingOrder = mUnderlayerOrder;
            }
        }

        internal override void Init()
        {
            mInitialized = true;
        }

        private void InitRoulletes()
        {
            CasinoGroup casinoGroup = GameData.casinoGroup;
            for (int indx = 0; indx < mRoulleteAttachers.Length; indx++)
            {
                // Reward groups are looked up with 1-based ids, so follower 0 uses group 1.
                List<CasinoRewardDefinition> roulleteRewards = casinoGroup.GetRewards(indx + 1);
                mRoulleteAttachers[indx].rouletteController.Init(indx, roulleteRewards);
                // Roulettes at or beyond the active count show lock icons instead of their
                // rewards.
                mRoulleteAttachers[indx].rouletteController.DisplayRewards(indx < mActiveRolette);
            }
        }

        private void RefreshActiveRoulettes()
        {
            for (int indx = 0; indx < mRoulleteAttachers.Length; indx++)
            {
                // rouletteController is set in RouletteFollower.OnEnable, so a follower that has
                // not been enabled yet is skipped.
                if (mRoulleteAttachers[indx].rouletteController != null)
                    mRoulleteAttachers[indx].rouletteController.DisplayRewards(indx < mActiveRolette);
            }
        }

        private void OnBtnRoll_Pressed()
        {
            if (mIsRolling)
                return;

            int casinoTicket = GameData.casinoGroup.CasinoTicket;
            int rollingCost = GameData.casinoGroup.GetRollingCost();

            // payGem must succeed before any state changes, so a failed payment leaves the panel
            // idle.
            if (!GameData.currencyGroup.payGem(rollingCost))
                return;

            mIsRolling = true;

            for (int indx = 0; indx < mRoulleteAttachers.Length; indx++)
            {
                if (indx < mActiveRolette)
                {
                    isLock = true;
                    // Each active roulette calls Spin once with a flag that is true while its
                    // index is below the ticket count. With 2 tickets, roulettes 0 and 1 pass true
                    // and roulette 2 passes false.
                    GameData.casinoGroup.Spin(casinoTicket > indx);
                    // Every roulette reports back through OnRollStopped when it stops.
                    mRoulleteAttachers[indx].Roll(OnRollStopped);

                    mMegaBanner.Play("textRun", true);
                }
            }
            ValidateRollingButton();

            SoundManager.instance.PlaySFX(ESoundType.VFX_ROULETTE_MACHINE, false, false);
        }

        /// <summary>
        /// Called once for each roulette as it stops. Rewards build up in mAllRewards until the
        /// last roulette has stopped.
        /// </summary>
        private void OnRollStopped(CasinoRewardDefinition pReward)
        {
            RewardInfo reward = new RewardInfo(pReward.rewardType, pReward.rewardId, pReward.rewardAmount, pReward.rewardRarity, 0f);
            mAllRewards.Add(reward);

            bool isAnyRolleteRunning = false;
            // Collection starts only after every follower reports that it is no longer rolling, so
            // the roulette that stops last starts it.
            for (int indx = 0; indx < mRoulleteAttachers.Length; indx++)
            {
                if (mRoulleteAttachers[indx].rouletteController.isRolling)
                {
                    isLock = true;
                    isAnyRolleteRunning = true;
                    break;
                }
            }

            if (!isAnyRolleteRunning)
            {
                StartCoroutine(IECollectRewards());
            }
        }

        private IEnumerator IECollectRewards()
        {
            // Short pause before the popup appears.
            yield return new WaitForSeconds(0.25f);
            mMegaBanner.Play("textIdle", true);
            isLock = false;
            // The gathered list goes through LogicGeneral.CollectRewards before it is shown. It is
            // then replaced with a fresh list so the next roll starts empty.
            mAllRewards = LogicGeneral.CollectRewards(mAllRewards);
            MainPanel.instance.ShowRewardsPopup(mAllRewards);
            mAllRewards = new List<RewardInfo>();
            mIsRolling = false;

            // Each finished roll unlocks one more roulette, capped at the follower count, and the
            // new count is saved straight away.
            mActiveRolette++;
            if (mActiveRolette > mRoulleteAttachers.Length)
                mActiveRolette = mRoulleteAttachers.Length;

            GameData.casinoGroup.SetNumberOfRoulette(mActiveRolette);
            RefreshActiveRoulettes();
            ValidateRollingButton();
        }

        private void OnBtnDetail_Pressed()
        {
            // The ratio popup is created once under this panel, and later presses reuse it.
            if (mRatiosPopup == null)
            {
                mRatiosPopup = Instantiate(mRatiosPopupPrefab, transform);
                mRatiosPopup.Init();
                mRatiosPopup.SetActive(false);
            }

            // The popup shares the panel's sorting layer and takes the sub-panel order, which puts
            // it above the black layer.
            mRatiosPopup.canvas.sortingLayerName = canvas.sortingLayerName;
            mRatiosPopup.canvas.sortingOrder = mSubPanelOrder;

            PushPanel(mRatiosPopup, false, true, true);
        }

        private void ValidateRollingButton()
        {
            int price = GameData.casinoGroup.GetRollingCost();
            mBtnRoll.txtPrice.text = price.ToString();
            // The button is enabled only while no roll is running and the player can afford the
            // current cost. The cost label is refreshed either way.
            mBtnRoll.enabledExt = !mIsRolling && GameData.currencyGroup.canPayGem(price);
        }

        protected override void OnAnyChildShow()
        {
            // The black layer is shown while any child panel is on top and hidden once none
            // remains.
            mBlackLayerCanvas.SetActive(topPanel != null);
            mBlackLayerCanvas.sortingOrder = mBlackLayerOrder;
        }

        protected override void OnAnyChildHide()
        {
            mBlackLayerCanvas.SetActive(topPanel != null);
            mBlackLayerCanvas.sortingOrder = mBlackLayerOrder;
        }
    }
}
