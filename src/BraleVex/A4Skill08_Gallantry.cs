/*
 * While enabled, each upgrade asks the owner to recompute its damage; A5Skill04_Hook inherits
 * this.
 */
namespace BraleVex
{
    public class A4Skill08_Gallantry : BasePassiveSkillBehavior
    {
        public override void onSkillUpgraded()
        {
            if (isEnable())
            {
                getCharacter().refreshDamage(true);
            }
        }
    }
}
