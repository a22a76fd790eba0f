namespace BraleVex
{
    public class A5Skill05_ThickFur : BasePassiveSkillBehavior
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
