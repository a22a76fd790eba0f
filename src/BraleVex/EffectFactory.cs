namespace BraleVex
{
    /// <summary>
    /// Makes the effect of an effect id: hp over time, shield and reflected damage have their own kind.
    /// </summary>
    public static class EffectFactory
    {
        /// <summary>
        /// A local id for burning that has no EffectType name. It must not equal any other case
        /// value in create.
        /// </summary>
        private const int BURNING = 6;

        // The skills' names for effect ids; the potions are kinds of the plain stat effects.
        public static class IDS
        {
            /// <summary>
            /// Several names share one id, so these effects can't be told apart by id. Two of them
            /// can never be separate cases in a switch.
            /// </summary>
            public const int EXHAUSTED = EffectType.FURY;
            public const int POTION_DEC_ALL_ATTRIBUTES = EffectType.FURY;
            public const int POTION_HEAL = EffectType.HEAL;
            public const int POTION_DAMAGE = EffectType.STRONG;
            public const int MOVE_SPEED = EffectType.HASTE;
            public const int HASTED = EffectType.HASTE;
            public const int POTION_INCREASE_HP_SPEED_ATKSPEED = EffectType.HASTE;
            public const int POTION_ADD_ARMOR = EffectType.ARMOR;
            public const int MAGIC_SHIELD = EffectType.RESISTANCE;
            public const int POTION_SHIELD = EffectType.SHIELD;
            public const int POISON = GameEffect.POISONED;
            public const int POTION_POISION = 9;
            public const int CHARMED = 19;
            public const int HEXED = 21;
        }

        /// <summary>
        /// Ids not listed here get a plain DurationEffect. The hp ids all share EffectHpQuantity,
        /// whose power sign decides between heal and loss.
        /// </summary>
        internal static DurationEffect create(int pId)
        {
            switch (pId)
            {
                case EffectType.HEAL:
                case EffectType.REGEN:
                case BURNING:
                case GameEffect.POISONED:
                case GameEffect.HP_QUANTITY:
                case IDS.POTION_POISION:
                    return new EffectHpQuantity();
                case EffectType.SHIELD:
                    return new EffectShieldQuantity();
                case EffectType.REFLECT_DAMAGE:
                    return new EffectReflectDamageQuantity();
            }
            return new DurationEffect();
        }
    }

    // Effect ids of the king's taps (TapMechanic): a burn of the tower's damage a second, a poison of power % hp.
    public static class GameEffect
    {
        /// <summary>
        /// These must stay different from the EffectType ids and BURNING, because create switches
        /// on all of them and duplicate case values do not compile.
        /// </summary>
        public const int POISONED = 7;
        public const int HP_QUANTITY = 8;
    }

    // Effect ids AttackController reads on the attacker.
    public static class DEFFECT_TYPE
    {
        public const int INVINCIBLE = 30;
        public const int MISS_YOUR_ENEMY = 31;
    }
}
