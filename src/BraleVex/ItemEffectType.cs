namespace BraleVex
{
    // The attributes (IDs.ATT_*) TavernPanel's short stats read through LogicGeneral.getValue: its ATK line joins
    // DMG and HP (a hero has a melee or a ranged attack, the other is 0), its HP line shows POWER; the same three
    // the hero's stat page reads (TavernHeroStat: 2, 5 and 0).
    public static class ItemEffectType
    {
        public const int DMG = IDs.ATT_BASE_MELEE_ATTACK;
        public const int HP = IDs.ATT_BASE_RANGED_ATTACK;
        public const int POWER = IDs.ATT_BASE_HP;
    }

    // The level a stat is read at: STANDARD is the base level 1, as the hero's stat page reads it.
    public enum ItemQuality
    {
        /// <summary>
        /// Used as getValue's level, 1 applies no upgrade growth: 1.6^(1 − 1) = 1.
        /// </summary>
        STANDARD = 1
    }
}
