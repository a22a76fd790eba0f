/*
 * A passive skill that, when upgraded while enabled, makes the character recompute its damage so
 * the new level's values take effect.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class A2Skill09_FixBayonet : BasePassiveSkillBehavior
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
        /// Only the upgrade hook triggers the refresh, and only while the skill is enabled.
        /// </summary>
        public override void onSkillUpgraded() {
            if (isEnable()) {
                this.dealEffect();
            }
        }

        private void dealEffect() {
            getCharacter().refreshDamage(true);
        }
    }
}
