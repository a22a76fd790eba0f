using ralderix;

using UnityEngine;

namespace BraleVex
{
    public class A3Skill08_Curse : BasePassiveSkillBehavior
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
