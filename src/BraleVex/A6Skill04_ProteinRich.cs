/*
 * Passive skill whose dealEffect, called by A6Skill02_SnackTime after a heal, gives the owner a
 * STRONG effect of attribute 189 for the skill duration.
 */
namespace BraleVex
{
    public class A6Skill04_ProteinRich : BasePassiveSkillBehavior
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

        public void dealEffect()
        {
            // If this skill is disabled, a call adds nothing, even when made directly.
            if (isEnable())
            {
                getCharacter().addEffect(this, EffectType.STRONG, getSkillDuration(), GetAttributeValue(189));
            }
        }
    }
}
