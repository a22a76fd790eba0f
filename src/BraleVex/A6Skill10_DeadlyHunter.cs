/*
 * Passive skill that raises critical damage against targets carrying a poison effect, such as the
 * one A6Skill08_ChinArmor applies.
 */
namespace BraleVex
{
    public class A6Skill10_DeadlyHunter : BasePassiveSkillBehavior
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

        public override void onCalcReleaseDamage(AttackTactics pAttackTactics, bool pCrit, ref ralderix.BigNumberAlpha pDamage)
        {
            // Both conditions must hold: the hit is a crit and the target's poison value is
            // nonzero. calcBuffValue then applies attribute 195, and the damage is replaced
            // through the ref parameter.
            if (pCrit && pAttackTactics.target.getDurationEffectManager().getEffectValue(EffectFactory.IDS.POISON) != 0)
            {
                pDamage = LogicGeneral.calcBuffValue(pDamage, GetAttributeValue(195));
            }
        }
    }
}
