using System;

namespace BraleVex
{
    /// <summary>The reward fields shared by the data files' reward rows (a RewardInfo's type, id, amount, rarity).</summary>
    [Serializable]
    public class RewardDefinition
    {
        /// <summary>
        /// These names are the keys read from data rows; renaming any of them breaks loading.
        /// </summary>
        public int rewardType;
        public int rewardId;
        public int rewardAmount;
        public int rewardRarity;
    }
}
