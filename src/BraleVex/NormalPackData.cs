/*
 * Holds per-player state for a regular shop pack: its localized name, icon, visibility and a
 * stored closed flag. Rewards are rebuilt from the definition on every claim, so nothing is picked
 * ahead of time. CanBuyOrUse closes the pack for good once its main reward is a hero, leader or
 * pet skin the player already owns.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class NormalPackData : ConsumableItemData, System.IComparable<NormalPackData>
    {
        public new PackDefinition baseData { get; private set; }

        private LocalizationGetter mLocalization;
        /// <summary>
        /// Stored with the number 10, apart from the 0–3 taken by the base constructor.
        /// </summary>
        private BoolData mClosed;

        public bool Closed => mClosed.getValue();
        public NormalPackData(int pId, PackDefinition pBaseData) : base(pId, pBaseData)
        {
            baseData = pBaseData;
            mLocalization = new LocalizationGetter("NORMAL_PACK_NAME_" + pId, baseData.defaultName);
            mClosed = addData(new BoolData(10));
        }

        public override void postLoad()
        {
            base.postLoad();
        }


        public int CompareTo(NormalPackData other)
        {
            return baseData.CompareTo(other.baseData);
        }

        /// <summary>
        /// Only reached after the base check passes. Reward types 15, 16 and 17 are looked up as
        /// hero, leader and pet skins, reading the main reward from the definition rather than from
        /// a picked list. Once closed, the pack stays closed.
        /// </summary>
        public override bool CanBuyOrUse()
        {
            bool a = base.CanBuyOrUse();
            if (!a) {
                return false;
            }
            if (!mClosed.getValue()) {
                var mainReward = baseData.GetMainReward();
                if (mainReward.rewardType == 15) {
                    SkinData skin = GameData.getInstance().skinGroup.GetSkin(mainReward.rewardId, SkinType.HeroSkin);
                    if (skin != null && skin.Unlocked) {
                        mClosed.setValue(true);
                    }
                }

                if (mainReward.rewardType == 16) {
                    SkinData skin = GameData.getInstance().skinGroup.GetSkin(mainReward.rewardId, SkinType.LeaderSkin);
                    if (skin != null && skin.Unlocked) {
                        mClosed.setValue(true);
                    }
                }

                if (mainReward.rewardType == 17) {
                    SkinData skin = GameData.getInstance().skinGroup.GetSkin(mainReward.rewardId, SkinType.PetSkin);
                    if (skin != null && skin.Unlocked) {
                        mClosed.setValue(true);
                    }
                }
            }

            return a && !mClosed.getValue();
        }

        public Sprite GetIcon()
        {
            return GeneralSetting.instance.GetShopItemIcon(baseData.iconName);
        }

        public string GetName()
        {
            return mLocalization.Get();
        }

        /// <summary>
        /// Depends only on the definition's active flag, with no stored active state as flash packs
        /// have.
        /// </summary>
        public bool CanShow()
        {
            return baseData.active;
        }

        /// <summary>
        /// Builds fresh RewardInfo entries from the definition on each claim and hands them to
        /// CollectRewards; entries with id -1 are not pre-picked here.
        /// </summary>
        protected override List<RewardInfo> ClamRewards()
        {
            List<RewardInfo> reward = new List<RewardInfo>();
            foreach (var pRewardDefinition in baseData.rewards) {
                reward.Add(new RewardInfo(pRewardDefinition.rewardType, pRewardDefinition.rewardId,
                    pRewardDefinition.rewardAmount, pRewardDefinition.rewardRarity));
            }

            return LogicGeneral.CollectRewards(reward);
        }
    }
}
