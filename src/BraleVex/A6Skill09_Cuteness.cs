/*
 * Passive debuff. While the owner lives, every opposing unit of a different character type gets a
 * standing STRONG effect of attribute 193 negated. When the owner spawns, the whole opposing army
 * is covered, and each opposing unit that spawns later is covered too. An upgrade re-applies the
 * effect. The owner's death removes it from the current opposing army.
 */
namespace BraleVex
{
    public class A6Skill09_Cuteness : BasePassiveSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
        }

        protected override bool hasTarget()
        {
            return false;
        }

        public override UnityEngine.Rect getEffectRange()
        {
            UnityEngine.Vector3 rPos = getCharacter().transform.position;
            return new UnityEngine.Rect(rPos.x, rPos.y, 0f, 0f);
        }

        public override void onGameCharacterSpawnListener(GameCharacterSpawn pEvent)
        {
            if (isEnable())
            {
                var rThis = getCharacter();
                var rSpawnedChar = pEvent.character;
                // When the owner itself spawns, every unit already on the other side gets the
                // debuff.
                if (rSpawnedChar == rThis)
                {
                    var rList = rThis.getOpponentArmy();
                    foreach (GameCharacterController rChar in rList)
                    {
                        dealEffect(rChar);
                    }
                }
                else if (rSpawnedChar.getCharacterType() != rThis.getCharacterType())
                {
                    // Any other spawned unit is debuffed only if its type differs from the
                    // owner's, so spawns of the owner's own type are skipped.
                    dealEffect(rSpawnedChar);
                }
            }
        }

        public override void onDeath()
        {
            if (isEnable())
            {
                var rList = getCharacter().getOpponentArmy();
                foreach (GameCharacterController rChar in rList)
                {
                    // Only units in the opposing army at the moment of death are cleared.
                    rChar.removeEffect(this, EffectType.STRONG);
                }
            }
        }

        public override void onSkillUpgraded()
        {
            if (isEnable())
            {
                var rList = getCharacter().getOpponentArmy();
                foreach (GameCharacterController rChar in rList)
                {
                    dealEffect(rChar);
                }
            }
        }

        private void dealEffect(GameCharacterController pTarget)
        {
            // The type check is repeated so the army loops also skip units of the owner's type.
            // Once the owner is dead, no new debuffs are added.
            if (getCharacter().getCharacterState().isAlive() && pTarget.getCharacterType() != getCharacter().getCharacterType())
            {
                pTarget.addEffect(this, EffectType.STRONG, -1f, -GetAttributeValue(193));
            }
        }
    }
}
