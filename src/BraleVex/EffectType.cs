namespace BraleVex
{
    // Attribute ids (IDs.ATT_*) under the names the skills read them by.
    public static class ATTRI_TAG
    {
        /// <summary>
        /// Skills read attributes through these names. Changing a mapping changes what every such
        /// skill reads. ACTIVE_DAMAGE_PERCENT shares its id with AttributeType.RESISTANCE_SAFETY.
        /// </summary>
        public const int ACTIVE_DURATION = IDs.ATT_COMMON_BUFF_DURATION;
        public const int ACTIVE_CHANCE = IDs.ATT_SKILL_HEX_CHANCE;
        public const int ACTIVE_VALUE_1 = IDs.ATT_COMMON_ATTACK_PERCENTAGE;
        public const int ACTIVE_VALUE_2 = IDs.ATT_SKILL_MAXIMUM_TARGET;
        public const int ACTIVE_VALUE_3 = IDs.ATT_SKILL_BOSS_HP_DAMAGE_PERCENTAGE;
        public const int ACTIVE_VALUE_4 = IDs.ATT_SKILL_INSTANT_KILL_MINION_CHANCE;
        public const int ACTIVE_HP_PERCENT = IDs.ATT_SKILL_CHARM_HP_LIMIT;
        public const int ACTIVE_RANGE = IDs.ATT_COMMON_RECT_ATTACK_LENGTH;
        public const int ACTIVE_WIDTH = IDs.ATT_COMMON_RECT_ATTACK_WIDTH;
        public const int ACTIVE_DAMAGE_PERCENT = IDs.ATT_COMMON_DAMAGE_ATTACK_PERCENTAGE;
        public const int ACTIVE_BLEED_PERCENT = IDs.ATT_SKILL_BLEEDING_CHANCE;
        public const int PASSIVE_VALUE_1 = IDs.ATT_SKILL_SLOW_ATTACKER;
        public const int PASSIVE_VALUE_2 = IDs.ATT_SKILL_CRITICAL_DAMAGE_BLEEDING;
        public const int PASSIVE_VALUE_4 = IDs.ATT_SKILL_ALLIES_RESISTANCE;
        public const int DEBUFF = IDs.ATT_SKILL_TARGET_ATTACK_DOWN;
    }

    // Attribute ids (IDs.ATT_*) the battle reads from characters and attacks.
    public static class AttributeType
    {
        /// <summary>
        /// Go by the IDs.ATT_* value, not the name here. The two often differ in meaning.
        /// </summary>
        public const int ARMOR = IDs.ATT_SKILL_ARMOR_REDUCTION;
        public const int RESISTANCE = IDs.ATT_KING_RESIST_REDUCTION;
        public const int DEFEND_FROST = IDs.ATT_SKILL_IGNORE_ARMOR;
        public const int DEFEND_FATE = IDs.ATT_BASE_ARMOR;
        public const int RESIST_FATE = IDs.ATT_BASE_RESISTANCE;
        public const int RESISTANCE_SAFETY = IDs.ATT_COMMON_DAMAGE_ATTACK_PERCENTAGE;
        public const int STUN = IDs.ATT_SKILL_STUN_CHANCE;
        public const int STUN_DURATION = IDs.ATT_SKILL_STUN_DURATION;
        public const int STAB = IDs.ATT_BASE_CRITICAL_DAMAGE;
        public const int ONE_HIT_QUICK = IDs.ATT_ITEM_CRIT_DAMAGE;
        public const int ARTIFACT_MELEE_DAMAGE_BOSS = IDs.ATT_ARTIFACT_MELEE_DAMAGE;
        public const int ARTIFACT_RANGE_DAMAGE_AUTO = IDs.ATT_ARTIFACT_RANGED_DAMAGE;
    }

    // The attribute a stat is computed from (LogicGeneral.getValue).
    public static class GearType
    {
        /// <summary>
        /// Each stat is read from the attribute named on the right.
        /// </summary>
        public const int HP = IDs.ATT_BASE_HP;
        public const int MELEE_DMG = IDs.ATT_BASE_MELEE_ATTACK;
        public const int RANGE_DMG = IDs.ATT_BASE_RANGED_ATTACK;
        public const int BOUNTY = IDs.ATT_BASE_GOLD_DROP;
    }

    // Kinds of timed effect on a character (GameCharacterController.addEffect): the effect ids the battle
    // uses as numbers (FxUtils.showFxOfEffect's cases, the skills' addEffect(this, 15, ...) calls).
    public static class EffectType
    {
        /// <summary>
        /// These numbers are matched by switches such as EffectFactory.create. Changing one changes
        /// which effect class gets built and which fx plays.
        /// </summary>
        public const int FURY = 2;              // attack interval %, < 0 attacks faster
        public const int STRONG_SOLO = 3;       // melee damage %
        /// <summary>
        /// HEAL, REGEN, REFLECT_DAMAGE and SHIELD get their own classes in EffectFactory.create.
        /// The other ids get a plain DurationEffect.
        /// </summary>
        public const int HEAL = 4;              // power % of max hp a second
        public const int REGEN = 5;             // hp a second (EffectHpQuantity)
        public const int STRONG = 10;           // damage %
        public const int HASTE = 11;            // move speed %
        public const int RECEIVE_DAMAGE = 14;   // damage taken %, > 0 takes less
        public const int ARMOR = 15;
        public const int RESISTANCE = 16;
        public const int REFLECT = 17;          // % of the damage taken sent back
        public const int REFLECT_DAMAGE = 18;   // EffectReflectDamageQuantity
        public const int SHIELD = 20;           // EffectShieldQuantity
        public const int STUN = 25;
        public const int DamageBuff = 27;       // power-up damage boost (shown only)
        public const int ShieldBuff = 28;       // power-up shield (shown only)
    }
}

namespace BraleVex
{
    /// <summary>
    /// The enum values are attribute ids, so a cast to int gives the id to look up.
    /// </summary>
    public static class GameConstants
    {
        // Attribute ids (IDs.ATT_*) an attack is computed from.
        public enum Stats
        {
            IS_HERO = IDs.ATT_BASE_ATTACK_TYPE,
            SKILL_BONUS = IDs.ATT_SKILL_SKILL_DAMAGE_PERCENTAGE,
            BATTLE_CRY_STRENCTH = IDs.ATT_COMMON_ATTACK_BUFF_PERCENTAGE,
            MELEE_ATTACK_SPEED = IDs.ATT_BASE_MELEE_ATTACK_SPD,
            RANGE_ATTACK_SPEED = IDs.ATT_BASE_RANGED_ATTACK_SPD,
            ATTACK_SPEED = IDs.ATT_COMMON_ATTACK_SPEED_PERCENTAGE,
            TOTAL_ATTACK_SPEED_DEDUCTION = IDs.ATT_ITEM_ATTACK_SPEED,
            MINIMUM_RANGE = IDs.ATT_BASE_MINIMUM_RANGE,
            MELEE_ATTACK_RANGE = IDs.ATT_BASE_MELEE_RANGE,
            RANGE_ATTACK_RANGE = IDs.ATT_BASE_MAXIMUM_RANGE
        }
    }
}
