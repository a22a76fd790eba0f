/*
 * Passive skill that, each time its owner is hit, adds a STRONG effect whose value grows with the
 * current attack charge of the owner's A5Skill01_Rage skill.
 */
namespace BraleVex
{
    public class A5Skill07_Anger : BasePassiveSkillBehavior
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

        public override void onGetHit(AttackInfo pInfo, bool pBlocked)
        {
            if (isEnable())
            {
                // The Rage skill must exist on the same character and be enabled, or a hit adds
                // nothing.
                A5Skill01_Rage rageSkill = getCharacter().getSkillController().getSkill<A5Skill01_Rage>();
                if (rageSkill != null && rageSkill.isEnable())
                {
                    int rCharge = rageSkill.attackCharge;
                    // The value is the charge times attribute 79. For example, 3 charges with
                    // attribute 5 give 15, and 0 charges give 0. The effect is re-added with
                    // duration -1 on every hit.
                    getCharacter().addEffect(this, EffectType.STRONG, -1f, rCharge * GetAttributeValue(79));
                }
            }
        }
    }
}
