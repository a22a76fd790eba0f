/*
 * Holds a chest's runtime state: a free-claim countdown, a score counter and an ads cooldown, each
 * registered through addData. Depending on freeCondition, a chest becomes free when its countdown
 * reaches zero or when its score reaches freeConditionValue. Claim spends a free claim by
 * restarting the countdown and zeroing the score before it collects randomized rewards from the
 * ChestDefinition. postLoad makes a chest that was never used free at once, and AddScore grants
 * score at most once per 3600-second ads cooldown.
 */
using UnityEngine;
using System.Collections.Generic;
using Utilities.Common;
using ralderix;
using System;

namespace BraleVex
{
    public class ChestData : ConsumableItemData, IComparable<ChestData>
    {
        /// <summary>
        /// freeCondition values: a countdown chest uses 0 and a score chest uses 1.
        /// ATTR_FREE_CHEST_BUFF is the artifact attribute whose bonus shortens the countdown.
        /// </summary>
        private const int CHEST_FREE_CONDITION_COUNTDOWN = 0;
        private const int CHEST_FREE_CONDITION_SCORE = 1;
        private const int ATTR_FREE_CHEST_BUFF = 121;

        public ChestDefinition baseData
        {
            get;
            private set;
        }

        private TimerTask mFreeCountdownTimer;
        private IntegerData mScore;
        private TimerTask mAdsCountdownTimer;

        public int score
        {
            get
            {
                return mScore.getValue();
            }
        }

        public Action onScoreChanged;

        public ChestData(int pId, ChestDefinition pBaseData) : base(pId, pBaseData)
        {
            baseData = pBaseData;
            mFreeCountdownTimer = this.addData(new TimerTask((int)ChestDataEntry.FREE_COUNTDOWN, RGame.getInstance().getTimerTaskManager(), false));
            mScore = this.addData(new IntegerData((int)ChestDataEntry.SCORE));
            mAdsCountdownTimer = this.addData(new TimerTask((int)ChestDataEntry.ADS_COUNTDOWN, RGame.getInstance().getTimerTaskManager(), false));
            mLocalization = new LocalizationGetter("CHEST_NAME_" + pId, baseData.defaultName);
        }

        public override void postLoad()
        {
            base.postLoad();
            // A chest with usageCount 0 and no running countdown gets a zero-second countdown, so
            // its first claim is free.
            if (usageCount == 0)
            {
                if(!mFreeCountdownTimer.isRunning())
                {
                    ResetFreeCountdown(true);
                }
            }
        }

        /// <summary>
        /// Countdown chests are free once no seconds remain, and score chests once score &gt;=
        /// freeConditionValue (e.g. 5 of 5). A chest with freeConditionValue 0 or any other
        /// condition value is never free.
        /// </summary>
        public bool IsFreeNow()
        {
            if (HasFreeTimeCountdown())
            {
                return mFreeCountdownTimer.getRemainSeconds() <= 0;
            }
            return HasFreeScoreRecord() && mScore.getValue() >= baseData.freeConditionValue;
        }

        public int CompareTo(ChestData other)
        {
            return baseData.CompareTo(other.baseData);
        }

        public override List<RewardInfo> Claim()
        {
            // The countdown and the score are reset before the rewards are rolled, and free claims
            // return ClamRewards directly instead of going through base.Claim.
            if (IsFreeNow())
            {
                ResetFreeCountdown();
                ResetScore();
                // The event name lowercases defaultName and turns spaces into underscores: "Gold
                // Chest" becomes use_free_chest_gold_chest.
                FirebaseManager.LogEvent(string.Format("use_free_chest_{0}", baseData.defaultName.ToLower().Replace(' ', '_')), true);
                return ClamRewards();
            }
            return base.Claim();
        }

        internal bool CanShow()
        {
            return baseData.active;
        }

        /// <summary>
        /// A free chest counts as usable even when the base rule refuses.
        /// </summary>
        public override bool CanBuyOrUse()
        {
            return base.CanBuyOrUse() || IsFreeNow();
        }

        /// <summary>
        /// A chest with canBuy false always reports the buy limit as reached, before the base limit
        /// is checked.
        /// </summary>
        public override bool IsMaxBuy()
        {
            if (!baseData.canBuy)
            {
                return true;
            }
            return base.IsMaxBuy();
        }

        public Sprite GetIcon()
        {
            return GeneralSetting.instance.GetShopItemIcon(baseData.iconName);
        }

        public long GetRemainingCountdown()
        {
            return mFreeCountdownTimer.getRemainSeconds();
        }

        public bool HasFreeTimeCountdown()
        {
            return baseData.freeCondition == CHEST_FREE_CONDITION_COUNTDOWN && baseData.freeConditionValue > 0;
        }

        public bool HasFreeScoreRecord()
        {
            return baseData.freeCondition == CHEST_FREE_CONDITION_SCORE && baseData.freeConditionValue > 0;
        }

        /// <summary>
        /// While the ads cooldown runs, the call is ignored. Otherwise it starts a 3600-second
        /// cooldown and adds pValue, so two calls inside that window add only once.
        /// </summary>
        public void AddScore(int pValue)
        {
            if (mAdsCountdownTimer.isRunning())
            {
                return;
            }
            mAdsCountdownTimer.start(3600);
            mScore.addValue(pValue);
            onScoreChanged.Raise();
        }

        public void ResetScore()
        {
            mScore.setValue(0);
            onScoreChanged.Raise();
        }

        public long GetAdsCountdown()
        {
            return mAdsCountdownTimer.getRemainSeconds();
        }

        private LocalizationGetter mLocalization;

        public string GetName()
        {
            return mLocalization.Get();
        }

        protected override List<RewardInfo> ClamRewards()
        {
            // Raises OpenChestEvent with this chest's id before rolling, so listeners are notified
            // on free and paid claims alike.
            RGame.raiseEvent(new OpenChestEvent(getId()));
            return LogicGeneral.CollectRewards(baseData.GetRewards());
        }

        /// <summary>
        /// Does nothing unless the chest uses a countdown. With pFreeNow, a zero-second countdown
        /// makes it free at once. Otherwise the length is freeConditionValue, passed through
        /// calcBuffValue with the negated artifact bonus when that bonus is non-zero, then raised
        /// to 0 if negative and truncated to int.
        /// </summary>
        private void ResetFreeCountdown(bool pFreeNow = false)
        {
            if (!HasFreeTimeCountdown())
            {
                return;
            }
            if(pFreeNow)
            {
                mFreeCountdownTimer.start(0);
                return;
            }

            float cooldownDuration = baseData.freeConditionValue;
            float freeCooldownBuff = GameData.getInstance().artifactGroup.getHeroArtifactBonus().getAttribute(ATTR_FREE_CHEST_BUFF);
            if(freeCooldownBuff != 0)
            {
                cooldownDuration = LogicGeneral.calcBuffValue(cooldownDuration, -freeCooldownBuff);
            }
            if (cooldownDuration <= 0)
            {
                cooldownDuration = 0;
            }
            mFreeCountdownTimer.start((int)cooldownDuration);
        }

        public override void CountBuy(int pAmount)
        {
            base.CountBuy(pAmount);
            // The purchase analytics event is logged only for a positive amount and uses the same
            // name shaping as the free-claim event.
            if (pAmount > 0)
            {
                FirebaseManager.LogEvent(string.Format("purchase_chest_{0}", baseData.defaultName.ToLower().Replace(' ', '_')), true);
            }
        }
    }

    /// <summary>
    /// Child data ids for ChestData's addData calls.
    /// </summary>
    public enum ChestDataEntry
    {
        FREE_COUNTDOWN = 10,
        SCORE = 11,
        ADS_COUNTDOWN = 12,
    }
}
