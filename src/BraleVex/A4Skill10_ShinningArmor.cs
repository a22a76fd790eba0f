/*
 * Declares no members, so it behaves only as BasePassiveSkillBehavior does.
 */
namespace BraleVex
{
    public class A4Skill10_ShinningArmor : BasePassiveSkillBehavior
    {
    }
}
