/*
 * Declares no members; PiercingStrike passes its type when reading the strike length.
 */
namespace BraleVex
{
    public class A4Skill09_PowerfullLunge : BasePassiveSkillBehavior
    {
    }
}
