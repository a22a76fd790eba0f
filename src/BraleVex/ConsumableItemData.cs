/*
 * Tracks stock, usage and purchase counts for one shop item on top of a DataGroup, using its
 * definition's price, currency and buy limits. Buying goes through doPurchase, which pays and adds
 * one unit to stock. Claim spends one stock unit or, with none left, pays on the spot, then counts
 * a use and hands off to the subclass's ClamRewards for the rewards. Limits are checked against a
 * per-session counter, which ResetSessonBuyCount zeroes, and a lifetime counter. All balance
 * checks and payments go through GameData's currency group.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public abstract class ConsumableItemData : DataGroup
    {
        public System.Action onStockChanged;
        private IntegerData mStockNumber;
        private IntegerData mUsageCount;
        public IntegerData mTotalBuyOfSesson;
        public IntegerData mTotalBuy;

        /// <summary>
        /// The setter raises onStockChanged only when the value actually changes, so adding zero
        /// fires nothing; usageCount has no such event.
        /// </summary>
        public int stockNumber {
            get { return mStockNumber.getValue(); }
            private set {
                if (mStockNumber.getValue() != value) {
                    mStockNumber.setValue(value);
                    onStockChanged?.Invoke();
                }
            }
        }

        public int usageCount {
            get { return mUsageCount.getValue(); }
            private set { mUsageCount.setValue(value); }
        }

        public int totalBuyOfSesson {
            get { return mTotalBuyOfSesson.getValue(); }
        }

        public int totalBuy {
            get { return mTotalBuy.getValue(); }
        }

        public ConsumableItemDefinition baseData { get; private set; }

        public ConsumableItemData(int pId, ConsumableItemDefinition pBaseData) : base(pId)
        {
            // The four counters are registered with the group through addData using the numbers 0
            // to 3; subclasses pass other numbers for their own fields.
            mStockNumber = addData(new IntegerData(0));
            mUsageCount = addData(new IntegerData(1));
            mTotalBuyOfSesson = addData(new IntegerData(2));
            mTotalBuy = addData(new IntegerData(3));
            baseData = pBaseData;
        }

        /// <summary>
        /// True when there is stock to use, or when no buy limit is hit and the player can afford
        /// one unit at the definition's default price, cast to int.
        /// </summary>
        public virtual bool CanBuyOrUse()
        {
            return stockNumber > 0 || (!IsMaxBuy() && GameData.getInstance().currencyGroup.CanPay(baseData.currencyId,
                       (int)baseData.defaultPrice));
        }

        /// <summary>
        /// Here a limit of -1 means no limit, and any other value, including 0, is enforced. With
        /// MaxBuyTotal 3 and totalBuy 3, this returns true.
        /// </summary>
        public virtual bool IsMaxBuy()
        {
            if (GetMaxBuyInTotal() != -1 && totalBuy >= GetMaxBuyInTotal()) {
                return true;
            }

            if (GetMaxBuyPerSesson() != -1 && totalBuyOfSesson >= GetMaxBuyPerSesson()) {
                return true;
            }

            return false;
        }

        public virtual void AddToStock(int pQuantity)
        {
            stockNumber += pQuantity;
        }

        public virtual void CountUsage(int pAmount)
        {
            usageCount += pAmount;
        }

        public virtual void CountBuySession(int pAmount)
        {
            mTotalBuyOfSesson.addValue(pAmount);
        }

        public virtual void CountBuy(int pAmount)
        {
            mTotalBuy.addValue(pAmount);
        }

        public virtual void ResetSessonBuyCount()
        {
            mTotalBuyOfSesson.setValue(0);
        }

        /// <summary>
        /// Returns null when there is no stock and payment fails, and nothing is counted in that
        /// case. A claim paid from stock does not raise the buy counters.
        /// </summary>
        public virtual List<RewardInfo> Claim()
        {
            if (stockNumber > 0) {
                AddToStock(-1);
            } else {
                if (GameData.getInstance().currencyGroup.Pay(baseData.currencyId, (int)baseData.defaultPrice)) {
                    CountBuySession(1);
                    CountBuy(1);
                } else {
                    return null;
                }
            }

            CountUsage(1);
            return ClamRewards();
        }


        /// <summary>
        /// Returns false without changes when a limit is reached or the price can't be paid;
        /// otherwise it pays, adds one to stock and bumps both buy counters.
        /// </summary>
        public bool doPurchase()
        {
            if (isReachMaxPurchase()) {
                return false;
            }

            if (isEnoughGemToPay()) {
                GameData.getInstance().currencyGroup.Pay(baseData.currencyId, (int)baseData.defaultPrice);
                AddToStock(1);
                CountBuySession(1);
                CountBuy(1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike IsMaxBuy, a limit of zero or below counts as no limit here. With MaxBuySesson 2
        /// and totalBuyOfSesson 2 it returns true.
        /// </summary>
        public bool isReachMaxPurchase()
        {
            return (GetMaxBuyPerSesson() > 0 && totalBuyOfSesson >= GetMaxBuyPerSesson())
                   || (GetMaxBuyInTotal() > 0 && !(totalBuy < GetMaxBuyInTotal()));
        }

        public bool isEnoughGemToPay()
        {
            return GameData.getInstance().currencyGroup.CanPay(baseData.currencyId, (int)baseData.defaultPrice);
        }

        public virtual int GetMaxBuyPerSesson()
        {
            return baseData.MaxBuySesson;
        }

        public int GetMaxBuyInTotal()
        {
            return baseData.MaxBuyTotal;
        }

        protected abstract List<RewardInfo> ClamRewards();
    }
}
