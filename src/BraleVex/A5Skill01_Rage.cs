/*
 * Builds a charge from hits taken and spends it in one cast. Each hit adds attribute 76 to
 * attackCharge, capped by attribute 78, which is read with A5Skill08_SelfControl's type. The cast
 * is allowed only with a charge and a current enemy. It gives the owner a FURY effect of minus the
 * charge times attribute 80, lasting the skill duration. It then passes the charge to an enabled
 * A5Skill09_Resilence and empties it.
 */
namespace BraleVex
{
    public class A5Skill01_Rage : BaseSkillBehavior
    {
        public int attackCharge;

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController rChar = getCharacter();
            AnimCfg rAnim = rChar.getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && rAnim.isConfig(AnimCfg.ANIM_SKILL, pEventName) && attackCharge > 0)
            {
                float rDuration = getSkillDuration();
                // a negative attack speed effect shortens the time between attacks
                rChar.addEffect(this, EffectType.FURY, rDuration, -attackCharge * GetAttributeValue(80));
                A5Skill09_Resilence rSkill = rChar.getSkillController().getSkill<A5Skill09_Resilence>();
                if (rSkill != null && rSkill.isEnable())
                {
                    rSkill.dealEffect(attackCharge, rDuration);
                }
                // Cleared only after Resilence has read it, so both effects use the same charge.
                attackCharge = 0;
            }
        }

        protected override bool hasTarget()
        {
            return attackCharge > 0 && getCharacter().getAttackController().getCurrentEnemy() != null;
        }

        protected override string getSkillAnimation()
        {
            return "skill1";
        }

        public override void onGetHit(AttackInfo pInfo, bool pBlocked)
        {
            if (isEnable())
            {
                int rMaxCharge = (int)GetAttributeValue(78, GetType(), typeof(A5Skill08_SelfControl));
                // For example, a charge of 4, attribute 76 = 3 and a cap of 6 give min(7, 6) = 6;
                // the int casts drop any fractions.
                attackCharge = System.Math.Min(attackCharge + (int)GetAttributeValue(76), rMaxCharge);
            }
        }

        public override void resetSkill()
        {
            base.resetSkill();
            attackCharge = 0;
        }
    }
}
