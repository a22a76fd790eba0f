/*
 * Shop entry for a chest that can be bought, or opened for free once a score target or a timed
 * countdown is met. Init stores the ChestData, draws it, subscribes to its stock and score events
 * and starts any countdown. OnEnable and OnDisable add and drop those subscriptions along with the
 * currency listener. Two once-per-second coroutines, for the free-time countdown and for the ad
 * cooldown, share the mCoutingTime flag and call Refresh when their wait ends. Watching an ad adds
 * one score point toward a free chest.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Utilities.Common;

namespace BraleVex.UI
{
    public class ShopItemChest : ShopItem
    {
        [SerializeField] private ExtButton mBtnInfo;
        [SerializeField] private ExtButton mBtnAds;
        [SerializeField] private ChestAnimationUI mChestAnim;
        [SerializeField] private NoFillProgressBar2 mProgressBar;

        ChestData mData;
        /// <summary>
        /// Set by either coroutine while it runs. Because both share this flag, one is not started
        /// while the other runs, and OnDisable clears it.
        /// </summary>
        bool mCoutingTime = false;
        /// <summary>
        /// Guards CreateEvents so that Init followed by OnEnable subscribes the handlers only once.
        /// DestroyEvents resets it.
        /// </summary>
        bool mCreatedEvent = false;
        MainPanel MainPanel { get => BraleVex.UI.MainPanel.instance; }

        public ChestData Data { get => mData; }

        void OnEnable()
        {
            if (mData != null)
            {
                CreateEvents();
                RefreshTimeCountdown();
                RefreshScore();
            }
	      ralderix.RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }
        void OnDisable()
        {
            if (mData != null)
            {
                DestroyEvents();
            }
            mCoutingTime = false;
	      ralderix.RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }

        protected override void Start()
        {
            base.Start();
            mBtnInfo.onClick.AddListener(OnBtnInfo_Pressed);
            mBtnAds.onClick.AddListener(OnBtnAds_Pressed);

        }

        public void Init(ChestData pData)
        {
            mData = pData;
            Refresh();
            CreateEvents();
            RefreshTimeCountdown();
        }

        void CreateEvents()
        {
            if (mCreatedEvent)
            {
                return;
            }

            mCreatedEvent = true;
            mData.onStockChanged += OnStockChanged;
            mData.onScoreChanged += OnScoreChanged;
        }
        void DestroyEvents()
        {
            mData.onStockChanged -= OnStockChanged;
            mData.onScoreChanged -= OnScoreChanged;
            mCreatedEvent = false;
        }

        void Refresh()
        {
            mBtnBuy.labelTMP.SetActive(false);
            mChestAnim.SetType(mData.baseData.type);

            mTxtName.text = mData.GetName();
            // A chest that is free now counts one extra, e.g. 2 in stock shows "x3".
            if (!mData.IsFreeNow())
            {
                mTxtQuantity.text = mData.stockNumber <= 0 ? "" : "x" + mData.stockNumber;
            }
            else
            {
                mTxtQuantity.text = "x" + (mData.stockNumber + 1);
            }

            // With stock or a free open available, the button opens the chest with no icon and the
            // ad button is hidden. Otherwise the chest stands frozen and the price path below
            // applies.
            if (mData.stockNumber > 0 || mData.IsFreeNow())
            {
                mBtnBuy.SetActive(true);
                mBtnBuy.enabledExt = true;

                mBtnBuy.txtPrice.text = Localization.Get(180).ToUpper();
                mBtnBuy.ActiveIcon(false);
                mBtnAds.SetActive(false);
                mChestAnim.chestAnimation.freeze = false;
                mChestAnim.Stand();
            }
            else //no stock
            {
                mChestAnim.Stand();
                // Freezes the chest animation 0.03 seconds after Stand is applied.
                WaitUtil.Start(0.03f, (s) => mChestAnim.chestAnimation.freeze = true);

                // Chests not marked canBuy get no buy button. For currency 6 the price reads
                // CLOSED.
                mBtnBuy.SetActive(mData.baseData.canBuy);
                if (mData.baseData.canBuy)
                {
                    mBtnBuy.txtPrice.text = mData.baseData.defaultPrice.ToString();
                    mBtnBuy.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(mData.baseData.currencyId);
                    mBtnBuy.ActiveIcon(mData.baseData.currencyId != 6);
                    mBtnBuy.enabledExt = mData.CanBuyOrUse();
                    if (mData.baseData.currencyId == 6)
                    {
                        mBtnBuy.txtPrice.text = "CLOSED";
                    }
                }

                // The ad button appears only for score-based chests that are not yet free. It is
                // clickable only when the ad cooldown is 0 and an ad is loaded, and only then does
                // the bubble effect restart.
                if (mData.HasFreeScoreRecord() && !mData.IsFreeNow())
                {
                    mBtnAds.SetActive(true);
                    mBtnAds.enabledExt = mData.GetAdsCountdown() == 0 && AdsHelper.IsRewardedAdReady();
                    mBtnAds.transform.localScale = Vector3.one;

                    LeanFX.instance.Cancel(mBtnAds);
                    if (mBtnAds.enabledExt == true)
                    {
                        LeanFX.instance.BubbleLightLoop(mBtnAds.transform, bubbleScale: 1f);
                    }
                }
                else
                {
                    mBtnAds.SetActive(false);
                }
            }

            //update stock
            if (mData.GetMaxBuyPerSesson() != -1)
            {
                // The per-session cap wins over the lifetime cap, and -1 means none. Unlike
                // bundles, a cap of 1 is still shown, e.g. "0/1" once bought.
                mTxtStoreStock.text = string.Format("{0}/{1}", mData.GetMaxBuyPerSesson() - mData.totalBuyOfSesson, mData.GetMaxBuyPerSesson());
            }
            else
            if (mData.GetMaxBuyInTotal() != -1)
            {
                mTxtStoreStock.text = string.Format("{0}/{1}", mData.GetMaxBuyInTotal() - mData.totalBuy, mData.GetMaxBuyInTotal());
            }
            else
            {
                mTxtStoreStock.text = "";
            }

            //chest progress
            mProgressBar.minFill = 0.2f;
            mProgressBar.total = mData.baseData.freeConditionValue;
            // The bar is shown only for chests with a free score or free time condition, and its
            // total is the condition value in both cases.
            mProgressBar.Active(mData.HasFreeTimeCountdown() || mData.HasFreeScoreRecord());
            if (mData.HasFreeScoreRecord())
            {
                mProgressBar.isTimeCountdown = false;
                mProgressBar.total = mData.baseData.freeConditionValue;
                // Score mode: e.g. target 5 with score 3 fills 3 of 5. While an ad cooldown runs,
                // its remaining time replaces the progress text.
                mProgressBar.value = mData.score;
                mProgressBar.ManualUpdateDisplay();

                if (mData.GetAdsCountdown() > 0)
                {
                    mProgressBar.txtProgessValue.text = TimeHelper.FormatHHMMss(mData.GetAdsCountdown(), false);
                }
            }
            else
            if (mData.HasFreeTimeCountdown())
            {
                mProgressBar.isTimeCountdown = true;
                // Time mode counts up: e.g. target 3600 with 900 left sets the value to 2700 of
                // 3600.
                mProgressBar.value = mData.baseData.freeConditionValue - mData.GetRemainingCountdown();
            }
        }

        void OnBtnInfo_Pressed()
        {
            // Each press subscribes once and OnChestInfoHide removes itself, so one hide triggers
            // one Refresh.
            this.MainPanel.ShopPanel.ShowChestDetailPopup(mData);
            this.MainPanel.ShopPanel.ChestInfoPopup.onDidHide += OnChestInfoHide;
        }

        void OnChestInfoHide()
        {
            this.MainPanel.ShopPanel.ChestInfoPopup.onDidHide -= OnChestInfoHide;
            Refresh();
        }

        protected override void OnBtnBuy_Pressed()
        {
            if (mData.baseData.currencyId == 6)
            {
                this.MainPanel.ShowMessagePopup(MessagesPopup.CreateComingSoomMessage());
                return;
            }

            // A null list means no claim. Otherwise the view and the countdowns are refreshed
            // before the opening popup shows.
            List<RewardInfo> rewardList = mData.Claim();
            if (rewardList != null)
            {
                Refresh();
                RefreshTimeCountdown();
                this.MainPanel.ShopPanel.ShowChestOpenPopup(rewardList, mData.baseData.type);
            }
        }

        void OnStockChanged()
        {
            Refresh();
        }

        void RefreshTimeCountdown()
        {
            // The free-time coroutine starts only when nothing is counting and the object is
            // active, since coroutines need an active object.
            if (mData.HasFreeTimeCountdown() && mCoutingTime == false && this.gameObject.activeSelf == true)
            {
                StartCoroutine(IE_CountdownFreeTime());
            }
            // An ad cooldown disables the ad button and stops its effect until IE_CountdownAds
            // reaches 0 and calls Refresh.
            if (mData.HasFreeScoreRecord() && mData.GetAdsCountdown() > 0)
            {
                if (mCoutingTime == false && this.gameObject.activeSelf == true)
                {
                    StartCoroutine(IE_CountdownAds());
                }
                mBtnAds.enabledExt = false;
                mBtnAds.transform.localScale = Vector3.one;
                LeanFX.instance.Cancel(mBtnAds);
            }
        }

        IEnumerator IE_CountdownFreeTime()
        {
            WaitForSeconds waitTime = new WaitForSeconds(1);

            while (true)
            {
                // Set on every pass and cleared only when the chest turns free or on disable.
                mCoutingTime = true;
                mProgressBar.value = mData.baseData.freeConditionValue - mData.GetRemainingCountdown();
                if (mData.IsFreeNow())
                {
                    Refresh();
                    mCoutingTime = false;
                    yield break;
                }
                yield return waitTime;
            }
        }
        IEnumerator IE_CountdownAds()
        {
            WaitForSeconds waitTime = new WaitForSeconds(1);

            while (true)
            {
                mCoutingTime = true;
                // When the cooldown reaches 0, Refresh re-evaluates the ad button and the
                // coroutine ends.
                if (mData.GetAdsCountdown() > 0)
                {
                    mProgressBar.txtProgessValue.text = TimeHelper.FormatHHMMss(mData.GetAdsCountdown(), false);
                }
                else //have use Ads
                {
                    Refresh();
                    mCoutingTime = false;
                    yield break;
                }
                yield return waitTime;
            }
        }

        void OnScoreChanged()
        {
            RefreshScore();
        }

        void RefreshScore()
        {
            // Time-based chests are left to their coroutine.
            if (!mData.HasFreeScoreRecord())
            {
                return;
            }
            mProgressBar.isTimeCountdown = false;
            mProgressBar.total = mData.baseData.freeConditionValue;
            mProgressBar.value = mData.score;
            // If the new score makes the chest free, the full Refresh switches the button to the
            // free-open state.
            if (mData.IsFreeNow())
            {
                Refresh();
            }
        }

        void OnBtnAds_Pressed()
        {
            // A successful ad adds one score point and reruns the countdown check, which disables
            // the ad button while a cooldown is set.
            if (!mData.IsFreeNow())
            {
                AdsHelper.ShowAdRewarded(delegate (bool result)
                {
                    if (result)
                    {
                        mData.AddScore(1);
                        RefreshTimeCountdown();
                        FirebaseManager.LogEvent("ads_watched_from_free_chest", false);
                    }
                });
            }
        }

        void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            // check if currency changed affects or not this chest
            if (e.currencyId == mData.baseData.CurrencyType || e.currencyId == mData.baseData.CurrencyTypeEvent)
            {
                // Only the buy button's enabled state is recomputed, and only for a currency this
                // chest uses.
                mBtnBuy.enabledExt = mData.CanBuyOrUse();
            }
        }
    }
}
