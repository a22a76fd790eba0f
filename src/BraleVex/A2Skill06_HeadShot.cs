/*
 * A passive skill that adds bleed to damage. On every damage release it adds its passive bleed
 * percent and duration, and it also gives the aimed shot a way to add its active bleed percent to
 * one hit.
 */
using ralderix;
using UnityEngine;
using Logger = ralderix.Logger;

namespace BraleVex
{
    public class A2Skill06_HeadShot : BasePassiveSkillBehavior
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

        /// <summary>
        /// While enabled, each outgoing AttackInfo gets the PASSIVE_VALUE_2 bleed percent per
        /// second and the skill duration. It always returns false.
        /// </summary>
        public override bool onReleaseDamage(ref AttackInfo pInfo, AttackTactics pAttackTactics) {
            if (this.isEnable()) {
                pInfo
                    .AddAttribuleValue(AttackInfo.ATTR_TAG.BLEED_PERCENT_PER_SECOND, this.GetAttributeValue(ATTRI_TAG.PASSIVE_VALUE_2))
                    .AddAttribuleValue(AttackInfo.ATTR_TAG.BLEED_DURATION, this.getSkillDuration());
            }
            return false;
        }

        /// <summary>
        /// Called by the aimed shot for its single hit. This path uses ACTIVE_BLEED_PERCENT instead
        /// of the passive value and changes the caller's AttackInfo in place.
        /// </summary>
        public void dealEffect(ref AttackInfo pAttackInfo) {
            if (this.isEnable()) {
                pAttackInfo
                    .AddAttribuleValue(AttackInfo.ATTR_TAG.BLEED_PERCENT_PER_SECOND, this.GetAttributeValue(ATTRI_TAG.ACTIVE_BLEED_PERCENT))
                    .AddAttribuleValue(AttackInfo.ATTR_TAG.BLEED_DURATION, this.getSkillDuration());
            }
        }
    }
}
