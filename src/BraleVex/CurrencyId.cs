namespace BraleVex
{
    // Currency ids as the currency group keeps them; the first ones are the ids of IDs.CURRENCY_*.
    public static class CurrencyId
    {
        /// <summary>
        /// Stands for no currency. It is not held by the currency group.
        /// </summary>
        public const int None = -1;
        public const int GEM = IDs.CURRENCY_GEM;
        public const int HOLLY_DROP = IDs.CURRENCY_HOLYDROP;
        public const int CRYSTAL = IDs.CURRENCY_CRYSTAL;
        public const int FOOD = IDs.CURRENCY_FOOD;
        public const int BRICK = IDs.CURRENCY_BRICK;

        // not saved, no price uses them: above the last currency id (IDs.CURRENCY_DUNGEON_GOLD)
        public const int CAMPAGIN_PROGRESS = 13;
        /// <summary>
        /// Held as a big currency that is not saved.
        /// </summary>
        public const int BOSS_HP = 14;
        /// <summary>
        /// CurrencyGroup.CanPay(int, int) always lets FREE pass.
        /// </summary>
        public const int FREE = 15;

        // dashboard counters, kept in their own group of the currency group
        public const int GEM_LIFETIME = 16;
        public const int BOSS_DEFEATED = 17;
        public const int KINGDOM_KICKED = 18;
        public const int KINGDOM_WOOD_KICKED = 19;
        public const int ENEMIES_KILLED = 20;
    }

    /// <summary>
    /// Aliases of the ids in IDs: GEM and Gem are the same value.
    /// </summary>
    public static class Currency
    {
        public const int GEM = IDs.CURRENCY_GEM;
        public const int Gem = IDs.CURRENCY_GEM;
        public const int Brick = IDs.CURRENCY_BRICK;
    }

    /// <summary>
    /// More aliases, for currency and localization ids kept elsewhere in IDs and Localization.
    /// </summary>
    public static class Constants
    {
        public static class CurrencyType
        {
            public const int Diamond = IDs.CURRENCY_CRYSTAL;
        }

        public static class LocalizeVariables
        {
            public const int Blacksmith = Localization.P_TITLE_BLACKSMITH;
            public const int MatchMaterialForCraftingHint = Localization.NOT_ENOUGH_MATERIAL;
        }
    }

    public static class DataId
    {
        // child id of the dashboard group inside the currency group (clear of the currency ids there)
        public const int GROUP_DASHBOARD = 100;

        public const int ARTIFACT_GOLD_ENEMY_BONUS_GOLD = IDs.ATT_ARTIFACT_GOLDEN_MONSTER_GOLD;
        public const int ARTIFACT_GOLD_WAVE_BONUS_GOLD = IDs.ATT_MYTHICAL_GOLDEN_MONSTER_WAVE_GOLD;
        public const int FRANKIE_BUFF_GOLD_ENEMY_PERCENT = IDs.ATT_SKILL_GOLDEN_MONSTER_GOLD;
        public const int HERO_ENEMY_PERCENT_GOLD = IDs.ATT_SKILL_GOLD_DROP_PERCENTAGE;
    }
}
