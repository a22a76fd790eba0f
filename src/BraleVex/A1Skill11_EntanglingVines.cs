/*
 * A passive skill that answers hits on its owner. While it is enabled and the owner is alive, each
 * attacker gets an EXHAUSTED effect that lasts the skill duration.
 */
using ralderix;
using UnityEngine;
namespace BraleVex
{
    public class A1Skill11_EntanglingVines : BasePassiveSkillBehavior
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

        public override void onGetHit(AttackInfo pInfo, bool pBlocked) {
            if (this.isEnable() && this.getCharacter().getCharacterState().isAlive()) {
                GameCharacterController killer = pInfo.killer;
                // This uses the Unity object truth test, so hits with no killer, or with one
                // already destroyed, apply nothing.
                if (killer) {
                    killer.addEffect(this, EffectFactory.IDS.EXHAUSTED, this.getSkillDuration(), GetAttributeValue(ATTRI_TAG.DEBUFF));
                }
            }
        }
    }
}
