/*
 * Declares no members; HolySword passes its type when reading its ellipse range.
 */
namespace BraleVex
{
    public class A4Skill05_DivineBlessing : BasePassiveSkillBehavior
    {
    }
}
