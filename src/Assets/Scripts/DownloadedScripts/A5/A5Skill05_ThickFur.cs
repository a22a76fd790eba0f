namespace BraleVex
{
    public class A5Skill05_ThickFur : BasePassiveSkillBehavior
    {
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

        private void dealEffect()
        {
            getCharacter().addEffect(this, EffectType.RECEIVE_DAMAGE, -1f, GetAttributeValue(77));
        }
    }
}
