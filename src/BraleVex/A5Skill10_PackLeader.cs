/*
 * Passive skill that gives the owner's side a standing STRONG buff of attribute 83 while the owner
 * is alive. The spawn listener buffs units of the owner's type as they spawn, and when the owner
 * itself spawns it also buffs the allies already present. An upgrade re-adds the buff to the whole
 * side. The owner's death removes it from the side.
 */
namespace BraleVex
{
    public class A5Skill10_PackLeader : BasePassiveSkillBehavior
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
                GameCharacterController rChar = pEvent.character;
                // A spawned unit of the owner's character type gets the buff, and this includes
                // the owner itself.
                if (rChar.getCharacterType() == getCharacter().getCharacterType())
                {
                    addEffect(rChar);
                }
                // When the owner itself spawns, allies already on the field are buffed. The owner
                // is skipped in this loop because the check above already covered it.
                if (rChar == getCharacter())
                {
                    foreach (GameCharacterController rAlly in getCharacter().getMySideArmy())
                    {
                        if (rAlly != rChar)
                        {
                            addEffect(rAlly);
                        }
                    }
                }
            }
        }

        public override void onDeath()
        {
            if (isEnable())
            {
                var rList = getCharacter().getMySideArmy();
                // Only units in the side's army at the moment of death are cleared.
                foreach (GameCharacterController rChar in rList)
                {
                    rChar.removeEffect(this, EffectType.STRONG);
                }
            }
        }

        public override void onSkillUpgraded()
        {
            if (isEnable())
            {
                // The buff is re-added with the current attribute 83 value to every unit on the
                // side, owner included.
                var rList = getCharacter().getMySideArmy();
                foreach (GameCharacterController rChar in rList)
                {
                    addEffect(rChar);
                }
            }
        }

        private void addEffect(GameCharacterController pTarget)
        {
            // Nothing is added once the owner is dead, so units that spawn after its death get no
            // buff.
            if (getCharacter().getCharacterState().isAlive())
            {
                pTarget.addEffect(this, EffectType.STRONG, -1f, GetAttributeValue(83));
            }
        }
    }
}
