/*
 * A passive skill that puts a MAGIC_SHIELD effect on characters of the owner's side. Shields are
 * added when a same-type character spawns, on all allies when the owner itself spawns, and on all
 * allies again at each upgrade. They are removed from all allies when the owner dies. Every step
 * runs only while the skill is enabled, and shields are added only while the owner is alive.
 */
using ralderix;

using UnityEngine;

namespace BraleVex
{
    public class A3Skill05_CounterMagic : BasePassiveSkillBehavior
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
        /// Spawn events arrive for every character. The type match limits shields to the owner's
        /// side.
        /// </summary>
        public override void onGameCharacterSpawnListener(GameCharacterSpawn pEvent) {
            if (this.isEnable()) {
                GameCharacterController CHR = pEvent.character;
                if (CHR.getCharacterType() == getCharacter().getCharacterType()) {
                    this.addEffect(CHR);
                }
                // The owner's own spawn covers allies that were already on the field before it
                // arrived.
                if (CHR == getCharacter()) {
                    foreach (GameCharacterController ally in this.getCharacter().getMySideArmy()) {
                        this.addEffect(ally);
                    }
                }
            }
        }

        /// <summary>
        /// Only MAGIC_SHIELD effects whose source is this skill are removed, so shields from other
        /// sources stay.
        /// </summary>
        public override void onDeath() {
            if (this.isEnable()) {
                System.Collections.Generic.List<GameCharacterController> mySideArmy = this.getCharacter().getMySideArmy();
                foreach (GameCharacterController CHR in mySideArmy) {
                    CHR.removeEffect(this, EffectFactory.IDS.MAGIC_SHIELD);
                }
            }
        }

        /// <summary>
        /// Upgrading re-adds the shield to every ally so the new PASSIVE_VALUE_4 applies.
        /// </summary>
        public override void onSkillUpgraded() {
            if (isEnable()) {
                System.Collections.Generic.List<GameCharacterController> mySideArmy = this.getCharacter().getMySideArmy();
                foreach (GameCharacterController CHR in mySideArmy) {
                    this.addEffect(CHR);
                }
            }
        }

        /// <summary>
        /// Adds nothing once the owner is dead, so a late spawn cannot bring back shields that
        /// onDeath removed. The duration is -1 and the value is PASSIVE_VALUE_4.
        /// </summary>
        private void addEffect(GameCharacterController pTarget) {
            if (this.getCharacter().getCharacterState().isAlive()) {
                pTarget.addEffect(this, EffectFactory.IDS.MAGIC_SHIELD, -1, this.GetAttributeValue(ATTRI_TAG.PASSIVE_VALUE_4));
            }
        }
    }
}
