/*
 * Passive skill that, on each damage release while enabled, attaches a callback that may poison
 * every target the attack hits.
 */
namespace BraleVex
{
    public class A6Skill08_ChinArmor : BasePassiveSkillBehavior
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

        public override bool onReleaseDamage(ref AttackInfo pInfo, AttackTactics pAttackTactics)
        {
            if (isEnable())
            {
                // The callback is registered per released attack. The roll and the poison happen
                // later, once for each target hit.
                pInfo.hitTargetAction += (GameCharacterController target) =>
                {
                    if (ralderix.MathUtils.randomChance(GetAttributeValue(192), 100f))
                    {
                        // The chance is attribute 192 out of 100. The poison is added with value
                        // -1. If it comes back as an EffectHpQuantity, it is then given the owner
                        // and its main damage.
                        EffectHpQuantity rEffect = target.addEffect(this, EffectFactory.IDS.POISON, getSkillDuration(), -1f) as EffectHpQuantity;
                        if (rEffect != null)
                        {
                            rEffect.addEffect(getCharacter(), getCharacter().getMainDamage());
                        }
                    }
                };
            }
            // Always returns false, whereas A7Skill04_ExplosiveShell returns true when it fires
            // its shell.
            return false;
        }
    }
}
