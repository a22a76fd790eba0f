/*
 * Gives characters of the owner's side a lasting EVASION effect whose power is the allies-dodge
 * attribute, and takes it off every member of the owner's army when the owner dies. A spawned
 * character of the owner's type gets the effect. When the owner itself spawns, it also hands the
 * effect to everyone already in its army. An upgrade re-applies it to the whole army so the value
 * follows the new level. All handing-out goes through the private addEffect, which does nothing
 * once the owner is no longer alive.
 */
namespace BraleVex
{
    public class A3Skill11_Prophecy : BasePassiveSkillBehavior
    {
        // the evasion effect GameCharacterController.getHit rolls
        private const int EVASION = 12;

        public override void onGameCharacterSpawnListener(GameCharacterSpawn pEvent) {
            if (this.isEnable()) {
                GameCharacterController CHR = pEvent.character;
                // Compares character types, so any spawn sharing the owner's type receives the
                // effect, the owner included.
                if (CHR.getCharacterType() == getCharacter().getCharacterType()) {
                    this.addEffect(CHR);
                }
                if (CHR == getCharacter()) {
                    foreach (GameCharacterController ally in this.getCharacter().getMySideArmy()) {
                        this.addEffect(ally);
                    }
                }
            }
        }

        public override void onDeath() {
            if (this.isEnable()) {
                System.Collections.Generic.List<GameCharacterController> mySideArmy = this.getCharacter().getMySideArmy();
                foreach (GameCharacterController CHR in mySideArmy) {
                    CHR.removeEffect(this, EVASION);
                }
            }
        }

        public override void onSkillUpgraded() {
            if (isEnable()) {
                System.Collections.Generic.List<GameCharacterController> mySideArmy = this.getCharacter().getMySideArmy();
                foreach (GameCharacterController CHR in mySideArmy) {
                    this.addEffect(CHR);
                }
            }
        }

        private void addEffect(GameCharacterController pTarget) {
            if (this.getCharacter().getCharacterState().isAlive()) {
                pTarget.addEffect(this, EVASION, -1, this.GetAttributeValue(IDs.ATT_SKILL_ALLIES_DODGE));
            }
        }
    }
}
