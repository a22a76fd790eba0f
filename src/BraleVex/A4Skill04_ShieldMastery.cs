/*
 * Gives its owner two lasting effects, BLOCK_CHANCE and BLOCK_AMOUNT, powered by attributes 46 and
 * 48. dealEffect runs when the owner itself spawns and again at each upgrade, so the values follow
 * the skill's level. Subclasses override dealEffect to apply a different effect on the same
 * schedule.
 */
namespace BraleVex
{
    public class A4Skill04_ShieldMastery : BasePassiveSkillBehavior
    {
        // the block chance and block amount effects GameCharacterController.getHit rolls
        private const int BLOCK_CHANCE = 13;
        private const int BLOCK_AMOUNT = 0;

        public override void onGameCharacterSpawnListener(GameCharacterSpawn pEvent)
        {
            if (isEnable() && pEvent.character == getCharacter())
            {
                dealEffect();
            }
        }

        public override void onSkillUpgraded()
        {
            if (isEnable())
            {
                dealEffect();
            }
        }

        protected virtual void dealEffect()
        {
            GameCharacterController rChar = getCharacter();
            rChar.addEffect(this, BLOCK_CHANCE, -1f, GetAttributeValue(46));
            rChar.addEffect(this, BLOCK_AMOUNT, -1f, GetAttributeValue(48));
        }
    }
}
