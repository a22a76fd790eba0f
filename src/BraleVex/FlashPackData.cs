/*
 * Defines a flash pack's definition, which adds slot and rate to a pack, and the per-player data
 * that activates, sells and closes it. Activation builds a fixed reward list from the definition,
 * pre-picking entries with id -1, and each claim hands that same list to CollectRewards. The first
 * reward is the main one. If it is a hero, leader or pet skin the player already owns, CanBuyOrUse
 * closes the pack for good.
 */
using System;
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    [System.Serializable]
    public class FlashPackDefinition : PackDefinition
    {
        public int slot;
        public int rate;
    }

    public class FlashPackData : ConsumableItemData, IComparable<FlashPackData>
    {
        public new FlashPackDefinition baseData { get; private set; }

        /// <summary>
        /// Stored with the numbers 10 and 11, apart from the 0–3 taken by the base constructor.
        /// </summary>
        private BoolData mActive;
        private BoolData mClosed;

        public bool IsActive => mActive.getValue();

        public bool Closed => mClosed.getValue();

        private LocalizationGetter mLocalization;
        /// <summary>
        /// Not registered through addData, so it is rebuilt in postLoad and Active rather than
        /// loaded with the group.
        /// </summary>
        private List<RewardInfo> mFinalRewards;

        public FlashPackData(int pId, FlashPackDefinition pBaseData) : base(pId, pBaseData)
        {
            baseData = pBaseData;
            mActive = addData(new BoolData(10));
            mLocalization = new LocalizationGetter("FLASH_PACK_NAME_" + pId, baseData.defaultName);
            mClosed = addData(new BoolData(11));
        }

        /// <summary>
        /// Runs the base check first, so closing is only considered when the pack could otherwise
        /// be bought or used. Reward types 15, 16 and 17 are looked up as hero, leader and pet
        /// skins. Nothing in this class clears mClosed once it is set.
        /// </summary>
        public override bool CanBuyOrUse()
        {
            bool a = base.CanBuyOrUse();
            if (!a) {
                return false;
            }
            if (!mClosed.getValue() && GetMainReward() != null) {
                RewardInfo mainReward = GetMainReward();
                if (mainReward.type == 15) {
                    SkinData skin = GameData.getInstance().skinGroup.GetSkin(mainReward.id, SkinType.HeroSkin);
                    if (skin != null && skin.Unlocked) {
                        mClosed.setValue(true);
                    }
                }

                if (mainReward.type == 16) {
                    SkinData skin = GameData.getInstance().skinGroup.GetSkin(mainReward.id, SkinType.LeaderSkin);
                    if (skin != null && skin.Unlocked) {
                        mClosed.setValue(true);
                    }
                }

                if (mainReward.type == 17) {
                    SkinData skin = GameData.getInstance().skinGroup.GetSkin(mainReward.id, SkinType.PetSkin);
                    if (skin != null && skin.Unlocked) {
                        mClosed.setValue(true);
                    }
                }
            }

            return a && !mClosed.getValue();
        }

        /// <summary>
        /// Rebuilds the reward list after loading when the pack is active, so any entry with id -1
        /// is picked again.
        /// </summary>
        public override void postLoad()
        {
            base.postLoad();
            if (mActive.getValue()) {
                mFinalRewards = new List<RewardInfo>();
                foreach (var pRewardDefinition in baseData.rewards) {
                    var reward = new RewardInfo(pRewardDefinition.rewardType, pRewardDefinition.rewardId,
                        pRewardDefinition.rewardAmount, pRewardDefinition.rewardRarity);
                    if (reward.id == -1) {
                        reward.PrePickReward();
                    }

                    mFinalRewards.Add(reward);
                }
            }
        }

        public int CompareTo(FlashPackData other)
        {
            return baseData.CompareTo(other.baseData);
        }

        public Sprite GetIcon()
        {
            return GeneralSetting.instance.GetShopItemIcon(baseData.iconName);
        }

        /// <summary>
        /// Activating also zeroes the session buy count, so each activation starts a fresh
        /// per-session limit. Deactivating leaves the old reward list in place.
        /// </summary>
        public void Active(bool pValue)
        {
            mActive.setValue(pValue);
            if (pValue) {
                mFinalRewards = new List<RewardInfo>();
                foreach (var pRewardDefinition in baseData.rewards) {
                    var reward = new RewardInfo(pRewardDefinition.rewardType, pRewardDefinition.rewardId,
                        pRewardDefinition.rewardAmount, pRewardDefinition.rewardRarity);
                    if (reward.id == -1) {
                        reward.PrePickReward();
                    }

                    mFinalRewards.Add(reward);
                }

                ResetSessonBuyCount();
            }
        }

        /// <summary>
        /// Returns null before the pack has been activated or loaded as active, or when the
        /// definition lists no rewards.
        /// </summary>
        public RewardInfo GetMainReward()
        {
            if (mFinalRewards != null && mFinalRewards.Count > 0) {
                return mFinalRewards[0];
            }

            return null;
        }

        protected override List<RewardInfo> ClamRewards()
        {
            return LogicGeneral.CollectRewards(mFinalRewards);
        }

        public string GetName()
        {
            return mLocalization.Get();
        }

        /// <summary>
        /// Requires both the definition's active flag and this data's stored active flag.
        /// </summary>
        public bool CanShow()
        {
            return baseData.active && IsActive;
        }
    }
}
