namespace BraleVex
{
    // the same strike as the knight's shield bash: damage and a stun on the current enemy
    public class A5Skill02_Pounce : A4Skill02_ShieldBash
    {
    }
}
