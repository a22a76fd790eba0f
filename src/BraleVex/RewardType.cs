/*
 * These classes give other names to the reward-type ids of IDs. Constant uses REWARD_TYPE_ names
 * and RewardType uses shorter ones, including Dust and Relic. Every member is a const copy of an
 * IDs value, so the compiler bakes the number into each caller. Changing an IDs value therefore
 * reaches a caller only when that caller is compiled again.
 */
namespace BraleVex
{
    // Reward types of the data files (rewardType), the ids of IDs.REWARD_TYPE_*.
    public static class Constant
    {
        public const int REWARD_TYPE_CURRENCY = IDs.REWARD_TYPE_CURRENCY;
        public const int REWARD_TYPE_CHEST = IDs.REWARD_TYPE_CHEST;
        public const int REWARD_TYPE_POWERUP = IDs.REWARD_TYPE_POWER_UP;
        public const int REWARD_TYPE_POWERUP_DURATION = IDs.REWARD_TYPE_POWER_UP_DURATION;
        public const int REWARD_TYPE_HERO = IDs.REWARD_TYPE_HERO;
        public const int REWARD_TYPE_UNLOCK_POWER_UP_SLOT = IDs.REWARD_TYPE_UNLOCK_POWERUP;
        public const int REWARD_TYPE_BUNDLE_PACK_IAP = IDs.REWARD_TYPE_UNLOCK_BUNDLE;
        public const int REWARD_TYPE_NORMAL_PACK = IDs.REWARD_TYPE_NORMAL_PACK;
        public const int REWARD_TYPE_BUNDLE_PACK = IDs.REWARD_TYPE_BUNDLE_PACK;
        public const int REWARD_TYPE_FLASH_PACK = IDs.REWARD_TYPE_FLASH_PACK;
        public const int REWARD_TYPE_EQUIPMENT = IDs.REWARD_TYPE_HERO_EQUIPMENT;
        public const int REWARD_TYPE_EQUIPMENT_SET = IDs.REWARD_TYPE_EQUIPMENT_SETS;
        public const int REWARD_TYPE_PET = IDs.REWARD_TYPE_PET;
        public const int REWARD_TYPE_HERO_SKIN = IDs.REWARD_TYPE_HERO_SKIN;
        public const int REWARD_TYPE_LEADER_SKIN = IDs.REWARD_TYPE_LEADER_SKIN;
        public const int REWARD_TYPE_PET_SKIN = IDs.REWARD_TYPE_PET_SKIN;
        public const int REWARD_TYPE_LEADER = IDs.REWARD_TYPE_LEADER;
        public const int REWARD_TYPE_UNLOCK_FEATURE = IDs.REWARD_TYPE_UNLOCK_FEATURE;
        public const int REWARD_TYPE_UNLOCK_BUILSING = IDs.REWARD_TYPE_UNLOCK_BUILDING;
    }

    /// <summary>
    /// Dust and CURRENCY hold the same id, so a reward of either type is read as the other. The two
    /// also cannot both be case labels of one switch, because C# rejects duplicate case values.
    /// </summary>
    public static class RewardType
    {
        public const int CURRENCY = IDs.REWARD_TYPE_CURRENCY;
        public const int CHEST = IDs.REWARD_TYPE_CHEST;
        public const int POWER_UP = IDs.REWARD_TYPE_POWER_UP;
        // a dropped coin of the mode's currency
        public const int Dust = IDs.REWARD_TYPE_CURRENCY;
        public const int Relic = IDs.REWARD_TYPE_MYTHICAL_ARTIFACT;
    }
}
