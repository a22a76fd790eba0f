namespace BraleVex
{
    // The side a character fights on; the player's side is the allies' (green hp bar, heal events).
    public enum GameCharacterType
    {
        /// <summary>
        /// TYPE_PLAYER and ARMY are aliases of ALLIES, so switches cannot list them separately, and
        /// ToString may print any of the three names.
        /// </summary>
        ALLIES,
        ENEMY,
        TYPE_PLAYER = ALLIES,
        ARMY = ALLIES
    }

    public static class CHARACTER_TYPE
    {
        public const GameCharacterType HERO = GameCharacterType.ALLIES;
    }

    // The A7/A8 skills' names: a character state (MOVE) and the effect ids they put on their targets
    // (a slow is a move-speed effect, as A1Skill09's; the damage over time is a burn or a poison).
    public static class STATE
    {
        public const int MOVE = CHARACTER_STATE.MOVE;
        public const int SLOW = EffectType.HASTE;
        public const int SPD = EffectType.FURY;
        public const int DEF = EffectType.ARMOR;
        public const int PARALYZED = EffectType.STUN;
        /// <summary>
        /// DOT and DOT_BONUS_DAMAGE have one value, so code cannot tell the two apart.
        /// </summary>
        public const int DOT = GameEffect.HP_QUANTITY;
        public const int DOT_BONUS_DAMAGE = GameEffect.HP_QUANTITY;
        public const int DOT_AUTO_DETECT_DAMAGE = GameEffect.POISONED;
    }

    // Character states (CharacterStateController) under the names the battle reads them by; values of CHARACTER_STATE.
    public static class CharacterState
    {
        public const int IDLE = CHARACTER_STATE.IDLE;
        public const int MOVING = CHARACTER_STATE.MOVE;
        public const int DEATH = CHARACTER_STATE.DIE;
        public const int BLOCKED = CHARACTER_STATE.BLOCK;
        /// <summary>
        /// Deinit is read as the STORE state.
        /// </summary>
        public const int DEINIT = CHARACTER_STATE.STORE;
        public const int CASTING_SKILL = CHARACTER_STATE.SKILL;
        public const int RETREAT = CHARACTER_STATE.RETREAT;
        public const int VICTORY = CHARACTER_STATE.WIN;
    }

    public static class GameCharacterState
    {
        public const int ATTACK = CHARACTER_STATE.ATTACK;
    }

    public static class CharacterStateTactics
    {
        public static class StateID
        {
            public const int S_IDLE = CHARACTER_STATE.IDLE;
            public const int S_DIE = CHARACTER_STATE.DIE;
            /// <summary>
            /// S_HURT and S_SHY hold the same values as CharacterState.BLOCKED and RETREAT.
            /// </summary>
            public const int S_HURT = CHARACTER_STATE.BLOCK;
            public const int S_SHY = CHARACTER_STATE.RETREAT;
        }
    }

    // Animation ids (AnimCfg.ANIM_DIE, ANIM_IDLE, ANIM_JUMP_IN).
    public enum CharacterAnimationType
    {
        /// <summary>
        /// The values are set explicitly to match the animation ids, so reordering the members
        /// changes nothing.
        /// </summary>
        DEATH = 2,
        IDLE = 4,
        SUMMON = 11
    }

    // The animation event a skill deals its effect on (AnimCfg.EVENT_ATTACK, "attack").
    public static class AnimCfgEvent
    {
        public const int COMBAT_ACTION = 6;
    }

    public static class DATA_FIELD_TYPE
    {
        public const int TRIGGER = 6;
    }

    // Hero ids (Heroes.json, SkillTree.json heroId) of the heroes whose skills are A1..A8.
    public static class AllyCharacterID
    {
        public const int A_1A = IDs.HERO_DRYAD;
        public const int A_2A = IDs.HERO_MUSKETEER;
        public const int A_3A = IDs.HERO_WITCH;
        public const int A_4A = IDs.HERO_KNIGHT;
        public const int A_5A = IDs.HERO_LION;
        public const int A_6A = IDs.HERO_DUELIST;
        public const int A_7A = IDs.HERO_CANNONEER;
        public const int A_8A = IDs.HERO_HUNTER;
    }

    // Enemy ids (Enemies.json, EnemySkills.json heroId) of the enemies with a skill.
    public static class EnemyCharacterID
    {
        public const int E_5A = IDs.ENEMIES_4;
        public const int E_10A = IDs.ENEMIES_9;
        public const int E_15A = IDs.ENEMIES_14;
    }

    // Attack types (attribute 11 of a character).
    public static class AttackType
    {
        /// <summary>
        /// TYPE_BOTH is the "true" attack type id.
        /// </summary>
        public const int TYPE_MELEE = IDs.ATK_TYPE_PHYSIC;
        public const int TYPE_BOTH = IDs.ATK_TYPE_TRUE;
    }

    // Attack attributes (AttackInfo) read by GameCharacterController.getHit.
    public static class AttackAttributeCfg
    {
        /// <summary>
        /// Both reuse the stun attribute ids, so code reading stun attributes also sees these.
        /// </summary>
        public const int BLEEDING = AttributeType.STUN;
        public const int SMALLER = AttributeType.STUN_DURATION;
    }
}
