/*
 * Passive skill with an empty cast hook, a hasTarget that always fails and a zero-size effect
 * range at the caster; it defines no further behavior.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class A1Skill08_NatureProtection : BasePassiveSkillBehavior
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
    }
}
