namespace BraleVex
{
    // Artifact attribute ids (IDs.ATT_ARTIFACT_*) read through GameModeData.getArtifactValue.
    public static class ArtifactValueType
    {
        /// <summary>
        /// Each constant is the IDs attribute id itself, renamed for use here.
        /// </summary>
        public const int SKILL_POWER = IDs.ATT_ARTIFACT_HERO_SKILL_DAMAGE;
        public const int BOUNTY_GIFT = IDs.ATT_ARTIFACT_BOSS_DROP_CHANCE;
    }

    /// <summary>
    /// Enum members carry the IDs value, so casting a member to int gives the id directly.
    /// </summary>
    public enum ArtifactCardFunction
    {
        HOLLY_DROP = IDs.ATT_ARTIFACT_PRESTIGE_REWARD
    }

    public enum WorldShopPack
    {
        COMPRESSED_DUST = IDs.ATT_ARTIFACT_MANUAL_COLLECT_BONUS
    }

    // Dungeon rule ids (DungeonRules.json, IDs.DUNGEON_RULES_*) read through GameModeData.getRuleValue.
    public enum Rule
    {
        BONUS_DAMAGE_FROM_UW = IDs.DUNGEON_RULES_CRITICAL_DAMAGE_BUFF
    }
}
