/*
 * Serializable chest definition. GetRewards rolls each reward entry in list order and concatenates
 * the results, so a single entry can add several RewardInfo items.
 */
using System;
using System.Collections.Generic;

namespace BraleVex
{
    [Serializable]
    public class ChestDefinition : ConsumableItemDefinition, IComparable<ChestDefinition>
    {
        public string packageId;
        public bool active;
        public int type;
        public int freeCondition;
        public int freeConditionValue;
        public bool canBuy;
        public string iconName;
        public List<ChestRewardDefinition> rewards;

        /// <summary>
        /// The ordering comes from the base ConsumableItemDefinition comparison; none of the chest
        /// fields take part.
        /// </summary>
        public int CompareTo(ChestDefinition other)
        {
            return base.CompareTo(other);
        }

        public List<RewardInfo> GetRewards()
        {
            List<RewardInfo> rewardInfos = new List<RewardInfo>();
            foreach (ChestRewardDefinition reward in rewards)
            {
                rewardInfos.AddRange(reward.CalculateRewards());
            }
            return rewardInfos;
        }
    }
}
