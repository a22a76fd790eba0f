/*
 * Puts a lasting RECEIVE_DAMAGE effect, powered by attribute 72, on characters whose getSex() is
 * 2, but only while the owner is alive. It follows the same schedule as Prophecy. A spawn of the
 * owner's type gets the effect, and the owner's own spawn also covers its current army. An upgrade
 * re-applies the effect to the army so its value follows the level. The owner's death removes it
 * from every member of that army.
 */
namespace BraleVex
{
    public class A4Skill06_ProtectLadies : BasePassiveSkillBehavior
    {
        public override void onGameCharacterSpawnListener(GameCharacterSpawn pEvent)
        {
            if (isEnable())
            {
                GameCharacterController rChar = pEvent.character;
                if (rChar.getCharacterType() == getCharacter().getCharacterType())
                {
                    addEffect(rChar);
                }
                // The owner's own spawn also covers allies already in its army, who would
                // otherwise miss the spawn-time check above.
                if (rChar == getCharacter())
                {
                    foreach (GameCharacterController rAlly in getCharacter().getMySideArmy())
                    {
                        addEffect(rAlly);
                    }
                }
            }
        }

        public override void onDeath()
        {
            if (isEnable())
            {
                var rList = getCharacter().getMySideArmy();
                foreach (GameCharacterController rChar in rList)
                {
                    rChar.removeEffect(this, EffectType.RECEIVE_DAMAGE);
                }
            }
        }

        public override void onSkillUpgraded()
        {
            if (isEnable())
            {
                var rList = getCharacter().getMySideArmy();
                foreach (GameCharacterController rChar in rList)
                {
                    addEffect(rChar);
                }
            }
        }

        private void addEffect(GameCharacterController pTarget)
        {
            // getSex() is 2 for a female character
            if (getCharacter().getCharacterState().isAlive() && pTarget.getData().getSex() == 2)
            {
                pTarget.addEffect(this, EffectType.RECEIVE_DAMAGE, -1f, GetAttributeValue(72));
            }
        }
    }
}
