/*
 * Shop entry for a flash pack. Init stores the FlashPackData and sets the parts that stay fixed:
 * the icon, rarity box, icon size and reward amount. It then calls Refresh for the stock, price
 * and buy button. While enabled, the entry redraws on the data's onStockChanged event and
 * re-evaluates the buy button when a matching currency changes. Pressing buy claims the pack and
 * shows the rewards popup.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using Utilities.Common;

namespace BraleVex.UI
{
    public class ShopItemFlash : ShopItem
    {
        FlashPackData mData;

        void OnEnable()
        {
            if (mData != null)
            {
                // The handler attaches here and detaches in OnDisable, so a disabled entry ignores
                // stock changes.
                mData.onStockChanged += onStockChanged;
            }
	      ralderix.RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }
        void OnDisable()
        {
            if (mData != null)
            {
                mData.onStockChanged -= onStockChanged;
            }
	      ralderix.RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }
        public void Init(FlashPackData pData)
        {
            mData = pData;

            // A pack without its own icon falls back to its main reward's icon.
            Sprite icon = mData.GetIcon();
            if (icon == null)
            {
                icon = mData.GetMainReward().icon;
            }

            mImgItemIcon.sprite = icon;

            if (mImgBoxBG != null)
            {
                // Icons accepted by IsIconNeedBox get a box background matching the main reward's
                // rarity.
                if (IsIconNeedBox(icon))
                {
                    mImgBoxBG.enabled = true;
                    mImgBoxBG.sprite = GeneralSetting.instance.GetRarityBoxBg(mData.GetMainReward().rarity);
                }
                else
                {
                    mImgBoxBG.enabled = false;
                }
            }

            if (mImgItemIcon.sprite != null)
            {
                // Without a visible box, the icon is sized from the showcase width minus 60, e.g.
                // 300 gives 240. Inside a box it is limited to the box width minus 34, e.g. 200
                // gives 166.
                if (mImgBoxBG == null || !mImgBoxBG.enabled == true)
                {
                    mImgItemIcon.SketchWidth(mItemShowcase.rect.width - 60, true);
                }
                else
                {
                    float sizeLimit = mImgBoxBG.rectTransform.rect.width - 34;
                    mImgItemIcon.SketchOnlyWidth(sizeLimit, sizeLimit, true);
                }
            }
            if (mTxtNote != null)
            {
                mTxtNote.text = "";
            }

            // Only amounts above 1 are written, e.g. 50 shows "50" and 1 shows nothing.
            if (mData.baseData.GetMainReward().rewardAmount > 1)
            {
                mTxtName.text = mData.baseData.GetMainReward().rewardAmount.ToString();
            }
            else
            {
                mTxtName.text = "";
            }

            Refresh();
        }

        void Refresh()
        {
            mTxtQuantity.text = mData.stockNumber <= 0 ? "" : "x" + mData.stockNumber;

            if (mData.stockNumber > 0)
            {
                mBtnBuy.txtPrice.text = Localization.Get(201).ToUpper();
                mBtnBuy.ActiveIcon(false);
            }
            else
            {
                mBtnBuy.txtPrice.text = mData.baseData.defaultPrice.ToString();
                mBtnBuy.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(mData.baseData.currencyId);
                mBtnBuy.ActiveIcon(mData.baseData.currencyId != 6);
            }

            int remainStock = 0;
            int totalStock = 0;
            // The per-session cap wins over the lifetime cap, and -1 means none. The counter
            // appears only for caps above 1, e.g. 2 of 5 bought shows "3/5".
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
            // Reads as (capped and used up) or closed. In either case, localized label 202
            // replaces the price and icon.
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
            // Runs last, so for currency 6 the price text ends as CLOSED.
            if (mData.baseData.currencyId == 6)
            {
                mBtnBuy.txtPrice.text = "CLOSED";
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

            // A null list means no claim, so the view stays unchanged.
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

        void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            // check if currency changed affects or not this pack
            if (e.currencyId == mData.baseData.CurrencyType || e.currencyId == mData.baseData.CurrencyTypeEvent)
            {
                // Only the buy button's enabled state is recomputed, and only when the changed
                // currency is one this pack uses.
                mBtnBuy.enabledExt = mData.CanBuyOrUse();
            }
        }
    }
}
