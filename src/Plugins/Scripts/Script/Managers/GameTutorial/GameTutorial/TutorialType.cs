namespace BraleVex
{
    /// <summary>
    /// The tutorials UIControlHUD waits for before it lets the player press the buttons they lead to.
    /// </summary>
    public enum TutorialType
    {
        First_Run_Game = TutFlowsGroup.TUT_1_TAP,
        Battle_Mode_Tut_1 = TutFlowsGroup.TUT_5_POWERUP,
        Battle_Mode_Tut_2 = TutFlowsGroup.TUT_6_PRESTIGE,
    }
}
