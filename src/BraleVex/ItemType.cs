namespace BraleVex
{
    // Power-up ids (IDs.POWER_UPS_*), by the effect PowerUpData gives each.
    public static class ItemType
    {
        public const int EconomyBoost = IDs.POWER_UPS_SPEED;
        public const int LuckBoost = IDs.POWER_UPS_GOLD_BAG;
        public const int SpeedUp = IDs.POWER_UPS_AUTO_TAP;
        public const int Assistant = IDs.POWER_UPS_SKIP_WAVE;
        public const int Bomb = IDs.POWER_UPS_SHIELD;
        public const int TrainingSpeedUp = IDs.POWER_UPS_GOLD_BOOST;
        public const int Strengthening = IDs.POWER_UPS_DAMAGE_BOOST;
        public const int TowerBlocker = IDs.POWER_UPS_FREEZE_TIME;
        public const int InforceTower = IDs.POWER_UPS_DOUBLE_GOLD;
        public const int UltimateSkill = IDs.POWER_UPS_FAST_COOLDOWN;
    }

    // Feature ids (IDs.FEATURE_*), unlocked by milestone rewards of type 19.
    public static class FeatureType
    {
        /// <summary>
        /// Same value as Feature.Prestige, so either name refers to the same feature.
        /// </summary>
        public const int PRESTIGE = IDs.FEATURE_PRESTIGE;
    }

    public static class Feature
    {
        public const int FreeChest = IDs.FEATURE_SHOP;
        public const int Prestige = IDs.FEATURE_PRESTIGE;
        public const int DungeonMode = IDs.FEATURE_DUNGEON_MODE;
    }

    // Gear rarities (IDs.RARITY_*); GLORY is the highest a gear piece reaches.
    public static class Rarity
    {
        public const int COMMON = IDs.RARITY_COMMON;
        public const int SNOW = IDs.RARITY_UNCOMMON;
        public const int FIRE = IDs.RARITY_RARE;
        public const int THUNDER = IDs.RARITY_EPIC;
        public const int LIGHT = IDs.RARITY_LEGENDARY;
        /// <summary>
        /// LIGHT and GLORY share one value, so a switch cannot have a case for each.
        /// </summary>
        public const int GLORY = IDs.RARITY_LEGENDARY;
    }

    public static class EquipmentSetting
    {
        // pieces of one rarity crafted into one piece of the next
        public const int CRAFTING_NUMBER_REQUIRE = 3;
    }

    // Child ids of an EquipmentData (UpgradableData keeps 0 for the level).
    public static class EquipmentDataId
    {
        public const int RARITIES = 10;
        public const int STOCK_NUMBERS = 11;
        public const int RANK = 12;
        public const int MANUAL_RARITY_EQUIPED = 13;
    }

    public static class UnlockConditionType
    {
        public const int CURRENCY = IDs.UNLOCK_BY_PAY;
    }

    public static class EnemyType
    {
        public const int BOSS = IDs.E_TYPE_BOSS;
    }

    public static class MasterData
    {
        public const int ENEMY_GOLD = IDs.ENEMIES_99;
        public const int HERO_FRANKIE = IDs.HERO_DUELIST;
    }

    public static class Groups
    {
        // artifact group (icon index) of every mythical artifact, after the normal groups 0..5 of Data/NormalAttributes
        public const int MythicArtifact = 6;
    }

    public static class CharacterSkinData
    {
        /// <summary>
        /// This is a constant of an enum type; SkinType.HeroSkin is 0.
        /// </summary>
        public const SkinType TYPE_SKIN = SkinType.HeroSkin;
    }

    /// <summary>
    /// Members take 0, 1 and 2 in order, so inserting one renumbers every member after it.
    /// </summary>
    public enum SkinType
    {
        HeroSkin,
        LeaderSkin,
        PetSkin
    }

    /// <summary>
    /// Members take 0, 1 and 2 by position.
    /// </summary>
    public enum ChallengeType
    {
        Achievement,
        DailyQuest,
        Milestone
    }

    // Battle modes with tickets; the values are the game ids of IDs.MODE_*.
    public enum ARENA_MODE
    {
        /// <summary>
        /// Each member is its mode id, so casting a mode id to ARENA_MODE and back keeps the
        /// number.
        /// </summary>
        DUNGEON = IDs.MODE_DUNGEON,
        ADVENTURE = IDs.MODE_XXX,
        ANTIHERO = IDs.MODE_YYY
    }
}
