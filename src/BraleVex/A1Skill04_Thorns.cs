/*
 * Passive skill whose only shown behavior is dealEffect, which A1Skill02_LivingArmor calls to give
 * its target a timed damage-reflect effect sized from the caster's damage.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class A1Skill04_Thorns : BasePassiveSkillBehavior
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

        public void dealEffect(GameCharacterController pTarget, float pDuration, BigNumberAlpha pDamage)
        {
            // Does nothing when this skill is disabled or the duration is not positive.
            if (isEnable() && pDuration > 0)
            {
                EffectReflectDamageQuantity eff = pTarget.addEffect(this, 18, pDuration, 1) as EffectReflectDamageQuantity;
                if (eff != null)
                {
                    // The reflect amount is the attribute 39 percentage of pDamage, computed by
                    // LogicGeneral.calcPercentage.
                    eff.addEffect(LogicGeneral.calcPercentage(pDamage, GetAttributeValue(39)));
                }
            }
        }
    }
}
