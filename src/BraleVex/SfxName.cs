namespace BraleVex
{
    // Names of the sounds that callers pass to SoundManager.PlaySFX, by the ids of SoundIDs.
    public static class SfxName
    {
        public const int POPUP_OPEN = SoundIDs.SOUND_UI_POPUP_OPEN;
        public const int POPUP_CLOSE = SoundIDs.SOUND_UI_POPUP_CLOSE;
    }

    /// <summary>
    /// These enums take their values from SoundIDs, so casting one to int gives the id that PlaySFX
    /// plays.
    /// </summary>
    public enum SFXSound
    {
        PIG_DIE_5 = SoundIDs.SOUND_BATTLE_GENERAL_DEATH
    }

    public enum GameSFXEvent
    {
        CHEST_OPENING = SoundIDs.SOUND_UI_OPEN_CHEST
    }

    public enum ESoundType
    {
        VFX_ROULETTE_MACHINE = SoundIDs.SOUND_UI_CASINO_SPIN
    }
}
