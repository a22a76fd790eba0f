namespace BraleVex
{
    /// <summary>
    /// The tutorials UIControlHUD waits for before the player may press the buttons they point at
    /// (upgrade and menu, power-up, go home): each button opens when its tutorial runs.
    /// </summary>
    public enum TutorialType
    {
        /// <summary>
        /// Each value equals its TutFlowsGroup id, so casting between the two keeps the id.
        /// </summary>
        First_Run_Game = TutFlowsGroup.TUT_2_UPGRADE,
        Battle_Mode_Tut_1 = TutFlowsGroup.TUT_5_POWERUP,
        Battle_Mode_Tut_2 = TutFlowsGroup.TUT_6_PRESTIGE,
    }
}
