/*
 * Shop entry for a purchasable bundle. Init stores the BundleData and draws the icon, name, price,
 * stock counter and a row of reward entries. While enabled, it redraws on the data's
 * onStockChanged event and re-evaluates the buy button when a relevant currency changes. A
 * once-per-second coroutine may also write the remaining buyable time into the note. Pressing buy
 * claims the bundle and opens the rewards popup with what was granted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class ShopItemBundle : ShopItem
    {
        /// <summary>
        /// Refresh uses the parent of element 0 as the container, so the list must hold at least
        /// one entry.
        /// </summary>
        [SerializeField] private List<ImageAndText> mDisplayRewards;

        BundleData mData;
        /// <summary>
        /// True while IE_Countdown runs, so CheckCountdownUpdate starts only one coroutine.
        /// OnDisable clears it so a later enable can start a fresh one.
        /// </summary>
        bool mCounting = false;

        void OnEnable()
        {
            // mData is null until Init, so an enable before Init skips the stock subscription and
            // the countdown.
            if (mData != null)
            {
                mData.onStockChanged += onStockChanged;
                CheckCountdownUpdate();
            }
	      ralderix.RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }
        void OnDisable()
        {
            if (mData != null)
            {
                mData.onStockChanged -= onStockChanged;
            }
            mCounting = false;
	      ralderix.RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }

        public void Init(BundleData pData)
        {
            mData = pData;
            Refresh();
        }

        void Refresh()
        {
            PackDefinition baseData = mData.baseData;

            mImgItemIcon.sprite = mData.GetIcon();
            mImgItemIcon.SetNativeSize();

            mTxtName.text = mData.GetName();
            mTxtQuantity.text = mData.stockNumber <= 0 ? "" : "x" + mData.stockNumber;

            // With owned stock, the button shows a localized label and no currency icon. Otherwise
            // it shows the price and the currency's icon, which is hidden for currency 6.
            if (mData.stockNumber > 0)
            {
                mBtnBuy.txtPrice.text = Localization.Get(201).ToUpper();
                mBtnBuy.ActiveIcon(false);
            }
            else
            {
                mBtnBuy.txtPrice.text = baseData.defaultPrice.ToString();
                mBtnBuy.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(baseData.currencyId);
                mBtnBuy.ActiveIcon(baseData.currencyId != 6);
            }

            int remainStock = 0;
            int totalStock = 0;
            // A value of -1 means no cap, and the per-session cap wins over the lifetime cap.
            // Example: a session cap of 3 with 1 bought gives "2/3". A cap of 1 shows no counter,
            // and with no caps both values stay 0.
            if (mData.GetMaxBuyPerSesson() != -1)
            {
                remainStock = mData.GetMaxBuyPerSesson() - mData.totalBuyOfSesson;
                totalStock = mData.GetMaxBuyPerSesson();
            }
            else
            if (mData.GetMaxBuyInTotal() != -1)
            {
                remainStock = mData.GetMaxBuyInTotal() - mData.totalBuy;
                totalStock = mData.GetMaxBuyInTotal();
            }

            if (totalStock > 1)
            {
                mTxtStoreStock.text = string.Format("{0}/{1}", remainStock, totalStock);
            }
            else
            {
                mTxtStoreStock.text = "";
            }

            mBtnBuy.labelTMP.SetActive(false);
            mBtnBuy.enabledExt = mData.CanBuyOrUse();
            // && binds before ||, so this reads as (capped and used up) or closed. Example: cap 1
            // with 1 bought gives remainStock 0, and localized label 202 replaces the price.
            if (remainStock <= 0 && totalStock > 0 || mData.Closed)
            {
                mBtnBuy.labelTMP.text = Localization.Get(202).ToUpper();
                mBtnBuy.labelTMP.SetActive(true);

                mBtnBuy.ActiveIcon(false);
                mBtnBuy.txtPrice.text = "";
                if (mData.Closed)
                {
                    mTxtStoreStock.text = "";
                }
            }
            // Checked last, so for currency 6 the price text reads CLOSED whatever the branches
            // above set.
            if (mData.baseData.currencyId == 6)
            {
                mBtnBuy.txtPrice.text = "CLOSED";
            }
            mTxtNote.text = "";
            // The note was just cleared; a countdown that is already running refills it on its
            // next tick, within a second.
            CheckCountdownUpdate();

            //display rewards icon
            mDisplayRewards.Free();
            foreach (PackRewardDefinition rewardDef in baseData.rewards)
            {
                RewardInfo rewardInfo = new RewardInfo(rewardDef.rewardType, (int)rewardDef.rewardId, rewardDef.rewardAmount, (int)rewardDef.rewardRarity);
                rewardInfo.useDefaultIcon = true;

                // Each reward gets an entry under the first entry's parent, with its default icon
                // and "+amount", e.g. "+500".
                var item = mDisplayRewards.Obtain(mDisplayRewards[0].transform.parent);
                item.SetActive(true);
                item.image.sprite = rewardInfo.icon;
                item.text.text = string.Format("+{0}", rewardInfo.amount);

                // Reward types 15, 16 and 17 are looked up as hero, leader and pet skins. When the
                // skin exists, its name replaces the amount text.
                switch (rewardInfo.type)
                {
                    case 15:
                        {
                            SkinData skinData = GameData.getInstance().skinGroup.GetSkin(rewardInfo.id, SkinType.HeroSkin);
                            if (skinData != null)
                            {
                                item.text.text = skinData.baseData.name;
                            }
                        }
                        break;
                    case 16:
                        {
                            SkinData skinData = GameData.getInstance().skinGroup.GetSkin(rewardInfo.id, SkinType.LeaderSkin);
                            if (skinData != null)
                            {
                                item.text.text = skinData.baseData.name;
                            }
                        }
                        break;
                    case 17:
                        {
                            SkinData skinData = GameData.getInstance().skinGroup.GetSkin(rewardInfo.id, SkinType.PetSkin);
                            if (skinData != null)
                            {
                                item.text.text = skinData.baseData.name;
                            }
                        }
                        break;
                }
            }
        }

        protected override void OnBtnBuy_Pressed()
        {
            // Currency 6 never claims and only shows the coming-soon message.
            if (mData.baseData.currencyId == 6)
            {
                MainPanel.instance.ShowMessagePopup(MessagesPopup.CreateComingSoomMessage());
                return;
            }

            // A null list means nothing was claimed, so the view and popup are left alone.
            List<RewardInfo> rewardList = mData.Claim();
            if (rewardList != null)
            {
                Refresh();
                MainPanel.instance.ShowRewardsPopup(rewardList);
            }
        }

        void onStockChanged()
        {
            Refresh();
        }

        void CheckCountdownUpdate()
        {
            // The inner test reduces to: not tied to an event, or not lasting until the event's
            // end. The activeSelf check matters because a coroutine cannot start on an inactive
            // object.
            if (mData.HasSesson() || mData.HasVisibleDuration())
            {
                if (mData.baseData.AvailableForEvent() == false ||
                    (mData.baseData.AvailableForEvent() == true && mData.baseData.AvailableUntilEventEnd() == false))
                {
                    if (mCounting == false && this.gameObject.activeSelf == true)
                    {
                        StartCoroutine(IE_Countdown());
                    }
                }
            }
        }

        IEnumerator IE_Countdown()
        {
            WaitForSeconds updateInterval = new WaitForSeconds(1f);
            mCounting = true;

            // Loops until the object is disabled, writing the formatted remaining time each
            // second, or "EXPIRED" once it reaches 0 or below.
            while (true)
            {
                long remainingTime = mData.GetRemainingBuyableDuration();
                if (remainingTime > 0)
                {
                    mTxtNote.text = TimeHelper.FormatDayHHMMss(remainingTime, true);
                }
                else
                {
                    mTxtNote.text = "EXPIRED";
                }
                yield return updateInterval;
            }

        }

        void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            // check if currency changed affects or not this bundle
            if (e.currencyId == mData.baseData.CurrencyType || e.currencyId == mData.baseData.CurrencyTypeEvent)
            {
                // Only the buy button's enabled state is recomputed here; the labels wait for the
                // next Refresh.
                mBtnBuy.enabledExt = mData.CanBuyOrUse();
            }
        }
    }
}
