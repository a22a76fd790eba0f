/*
 * While enabled, each damage release gets a hit callback that puts EXHAUSTED on every target the
 * hit reaches. The effect lasts for the skill's duration and its power is the DEBUFF attribute.
 */
namespace BraleVex
{
    public class A3Skill08_Curse : BasePassiveSkillBehavior
    {
        public override bool onReleaseDamage(ref AttackInfo pInfo, AttackTactics pAttackTactics) {
            if (this.isEnable()) {
                pInfo.hitTargetAction += (GameCharacterController target) => {
                    target.addEffect(this, EffectFactory.IDS.EXHAUSTED, this.getSkillDuration(), GetAttributeValue(ATTRI_TAG.DEBUFF));
                };
            }
            return false;
        }
    }
}
