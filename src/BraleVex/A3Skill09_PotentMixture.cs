/*
 * Declares no members, so it behaves only as BasePassiveSkillBehavior does.
 */
namespace BraleVex
{
    public class A3Skill09_PotentMixture : BasePassiveSkillBehavior
    {
    }
}
