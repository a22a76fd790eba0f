/*
 * A passive skill that puts a move-speed effect on its own character at two moments: when that
 * character spawns and when the skill is upgraded, in both cases only while the skill is enabled.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class A2Skill11_QuickFeet : BasePassiveSkillBehavior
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
        /// Spawn events arrive for every character, so only the owner's own spawn re-applies the
        /// effect.
        /// </summary>
        public override void onGameCharacterSpawnListener(GameCharacterSpawn pEvent) {
            if (this.isEnable()) {
                if (pEvent.character == getCharacter()) {
                    this.dealEffect();
                }
            }
        }

        public override void onSkillUpgraded() {
            if (isEnable()) {
                this.dealEffect();
            }
        }

        private void dealEffect() {
            // The duration passed is -1, the same value CounterMagic uses for its shield, and the
            // value is PASSIVE_VALUE_1.
            getCharacter().addEffect(this, EffectFactory.IDS.MOVE_SPEED, -1, GetAttributeValue(ATTRI_TAG.PASSIVE_VALUE_1));
        }

    }
}
