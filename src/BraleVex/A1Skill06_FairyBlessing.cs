/*
 * Passive skill whose dealEffect, called by A1Skill01_HealingFairy for each healed ally, adds a
 * timed shield effect sized as a percentage of the caster's main damage.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class A1Skill06_FairyBlessing : BasePassiveSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            
        }

        protected override bool hasTarget()
        {
            return false;
        }

        public override Rect getEffectRange()
        {
            Vector3 casterPos = getCharacter().transform.position;
            return new Rect(casterPos.x, casterPos.y, 0, 0);
        }

        public void dealEffect(GameCharacterController pTarget, float pDuration, BigNumberAlpha pMaxAtk)
        {
            // Skipped when the skill is disabled, when the duration is not positive, or, just
            // below, when attribute 38 is zero or negative.
            if (isEnable() && pDuration > 0)
            {
                float shieldPercent = GetAttributeValue(38);
                if (shieldPercent > 0)
                {
                    // The shield amount is set only when the returned effect is an
                    // EffectShieldQuantity.
                    EffectShieldQuantity qua = pTarget.addEffect(this, 20, pDuration, 1) as EffectShieldQuantity;
                    if (qua != null)
                    {
                        qua.addEffect(LogicGeneral.calcPercentage(pMaxAtk, shieldPercent));
                    }
                }
            }
        }
    }
}
