/*
 * Declares no members, so it behaves only as BasePassiveSkillBehavior does.
 */
namespace BraleVex
{
    public class A3Skill10_SpellCharning : BasePassiveSkillBehavior
    {
    }
}
