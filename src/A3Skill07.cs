namespace BraleVex
{
    public class A3Skill07_Vulnerability : BasePassiveSkillBehavior
    {
        public void dealEffect(GameCharacterController pTarget, float pSecond) {
            float increase = this.GetAttributeValue(IDs.ATT_SKILL_HEX_DAMAGE_INCREASE);
            if (increase > 0) {
                // a negative received-damage effect makes the hexed target take more damage
                pTarget.addEffect(this, EffectType.RECEIVE_DAMAGE, pSecond, -increase);
            }
        }
    }
}
