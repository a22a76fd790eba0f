/*
 * One normal pack in the shop. Init binds the item to a pack's data and shows its icon, name and
 * main reward amount. Refresh sets the buy button's label, icon and enabled state. While enabled,
 * the item follows the pack's stock-changed event and the currency change events. OnEnable and
 * OnDisable hook and unhook them, and Init moves the stock hook when the data changes, so at most
 * one pack is hooked. A purchase claims the pack and shows its rewards.
 */
using System.Collections.Generic;

namespace BraleVex.UI
{
    public class ShopItemNormalPack : ShopItem
    {
        NormalPackData mData;

        void OnEnable()
        {
            if (mData != null)
            {
                mData.onStockChanged += OnStockChanged;
            }
            ralderix.RGame.addListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }

        void OnDisable()
        {
            if (mData != null)
            {
                mData.onStockChanged -= OnStockChanged;
            }
            ralderix.RGame.removeListener<CurrencyChangeEvent>(OnCurrencyChanged);
        }

        public void Init(NormalPackData pData)
        {
            // The previous pack is unhooked first, so its stock changes no longer refresh this
            // item.
            if (mData != null)
            {
                mData.onStockChanged -= OnStockChanged;
            }
            mData = pData;
            // Only an enabled item hooks the new pack here; a disabled one is hooked by OnEnable,
            // so the handler is never added twice.
            if (isActiveAndEnabled)
            {
                mData.onStockChanged += OnStockChanged;
            }

            mImgItemIcon.sprite = mData.GetIcon();
            mTxtName.text = mData.GetName();
            // The quantity shows the main reward's amount, e.g. "x50" for an amount of 50.
            mTxtQuantity.text = "x" + mData.baseData.GetMainReward().rewardAmount;
            Refresh();
        }

        void Refresh()
        {
            // Order of the label cases: stock first, then currency id 6 shows "CLOSED", and only
            // then the price with its currency icon.
            if (mData.stockNumber > 0)
            {
                mBtnBuy.txtPrice.text = Localization.Get(201).ToUpper();
                mBtnBuy.ActiveIcon(false);
            }
            else if (mData.baseData.currencyId == 6)
            {
                mBtnBuy.txtPrice.text = "CLOSED";
                mBtnBuy.ActiveIcon(false);
            }
            else
            {
                mBtnBuy.txtPrice.text = mData.baseData.defaultPrice.ToString();
                mBtnBuy.imgCurrencyIcon.sprite = GeneralSetting.instance.GetCurrencyIcon(mData.baseData.currencyId);
                mBtnBuy.ActiveIcon(true);
            }
            mBtnBuy.enabledExt = mData.CanBuyOrUse();
        }

        protected override void OnBtnBuy_Pressed()
        {
            // A pack with currency id 6 shows a message popup and claims nothing.
            if (mData.baseData.currencyId == 6)
            {
                MainPanel.instance.ShowMessagePopup(MessagesPopup.CreateComingSoomMessage());
                return;
            }

            List<RewardInfo> rewardList = mData.Claim();
            // A null list from Claim means nothing was bought; only a real purchase refreshes the
            // button and shows the rewards.
            if (rewardList != null)
            {
                Refresh();
                MainPanel.instance.ShowRewardsPopup(rewardList);
            }
        }

        void OnStockChanged()
        {
            Refresh();
        }

        void OnCurrencyChanged(CurrencyChangeEvent e)
        {
            // A change in either of the pack's two currency fields rechecks whether it can be
            // bought.
            if (e.currencyId == mData.baseData.CurrencyType || e.currencyId == mData.baseData.CurrencyTypeEvent)
            {
                mBtnBuy.enabledExt = mData.CanBuyOrUse();
            }
        }
    }
}
