using ralderix;

using UnityEngine;

namespace BraleVex
{
    public class A3Skill06_PowerOfLove : BasePassiveSkillBehavior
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
            float buffValue = this.GetAttributeValue(IDs.ATT_SKILL_CHARMED_ATTACK_BUFF);
            if (buffValue > 0) {
                pTarget.addEffect(this, EffectType.STRONG, pSecond, buffValue);
            }
        }
    }
}
