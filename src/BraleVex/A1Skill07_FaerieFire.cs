/*
 * Passive skill applied through dealEffect by A1Skill03_FairyDust to each stunned enemy. It adds
 * effect 15, the id A1Skill02_LivingArmor uses for its defence buff, with attribute 42 negated.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class A1Skill07_FaerieFire : BasePassiveSkillBehavior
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

        public void dealEffect(GameCharacterController pTarget, float pDuration) 
        {
            // Unlike the other passive dealEffect methods, this one does not check that the
            // duration is positive.
            if (isEnable())
            {
                pTarget.addEffect(this, 15, pDuration, - GetAttributeValue(42));
            }
        }
    }
}
