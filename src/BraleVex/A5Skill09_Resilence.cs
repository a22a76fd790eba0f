/*
 * Passive skill whose public dealEffect, given a charge count and a duration, adds a timed REGEN
 * effect to the owner.
 */
namespace BraleVex
{
    public class A5Skill09_Resilence : BasePassiveSkillBehavior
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

        public void dealEffect(int pCharge, float pDuration)
        {
            if (isEnable())
            {
                // The value is the charge times attribute 82, so charge 4 with attribute 2 gives
                // 8. With a charge of 0 or less, the returned effect is stopped right away, so no
                // lasting regen remains.
                DurationEffect rEffect = getCharacter().addEffect(this, EffectType.REGEN, pDuration, pCharge * GetAttributeValue(82));
                if (rEffect != null && pCharge <= 0)
                {
                    rEffect.stopEffect();
                }
            }
        }
    }
}
