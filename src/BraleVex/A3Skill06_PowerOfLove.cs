/*
 * Puts a STRONG effect lasting pSecond seconds on a target, with the charmed-attack buff as its
 * power, and skips it unless that buff is positive.
 */
namespace BraleVex
{
    public class A3Skill06_PowerOfLove : BasePassiveSkillBehavior
    {
        public void dealEffect(GameCharacterController pTarget, float pSecond) {
            float buffValue = this.GetAttributeValue(IDs.ATT_SKILL_CHARMED_ATTACK_BUFF);
            if (buffValue > 0) {
                pTarget.addEffect(this, EffectType.STRONG, pSecond, buffValue);
            }
        }
    }
}
