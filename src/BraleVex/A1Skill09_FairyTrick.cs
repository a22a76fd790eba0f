/*
 * A passive skill with no cast behaviour, no target and a zero-size effect rect at the character's
 * position. Its one active part is dealEffect, which puts a move-speed effect on a given target.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class A1Skill09_FairyTrick : BasePassiveSkillBehavior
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
            float slowValue = this.GetAttributeValue(ATTRI_TAG.PASSIVE_VALUE_1);
            // The effect is added only when PASSIVE_VALUE_1 is above zero, so at zero or below the
            // call does nothing. The effect lasts pSecond and takes the attribute as its value.
            if (slowValue > 0) {
                pTarget.addEffect(this, EffectFactory.IDS.MOVE_SPEED, pSecond, slowValue);
            }
        }
    }
}
