using ralderix;

using UnityEngine;

namespace BraleVex
{
    public class A3Skill07_Vulnerability : BasePassiveSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName) {

        }

        protected override bool hasTarget() {
            return false;
        }

        public override Rect getEffectRange() {
            Vector3 pos = getCharacter().transform.position;
            return new Rect(pos.x, pos.y, 0, 0);
        }

        public void dealEffect(GameCharacterController pTarget, float pSecond) {
            float increase = this.GetAttributeValue(IDs.ATT_SKILL_HEX_DAMAGE_INCREASE);
            if (increase > 0) {
                // a negative received-damage effect makes the hexed target take more damage
                pTarget.addEffect(this, EffectType.RECEIVE_DAMAGE, pSecond, -increase);
            }
        }
    }
}
