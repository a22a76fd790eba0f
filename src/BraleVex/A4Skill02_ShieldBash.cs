/*
 * A single-target active strike. On the skill animation's hit event, the current enemy, if it can
 * be targeted, takes attribute 20 as a percentage of the owner's main damage, flagged as skill
 * damage. The hit also carries STUN and STUN_DURATION attributes from attributes 55 and 57.
 * A5Skill02_Pounce reuses it unchanged.
 */
namespace BraleVex
{
    public class A4Skill02_ShieldBash : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController rChar = getCharacter();
            AnimCfg rAnim = rChar.getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && rAnim.isConfig(AnimCfg.ANIM_SKILL, pEventName))
            {
                GameCharacterController rTarget = rChar.getAttackController().getCurrentEnemy();
                // The target check is made here, at the hit, as well as in hasTarget, since the
                // enemy may have become untargetable between the cast and the event.
                if (rTarget != null && rTarget.canBeTarget(rChar.getCharacterType()))
                {
                    AttackInfo rInfo = new AttackInfo()
                    {
                        killer = rChar,
                        damage = LogicGeneral.calcPercentage(rChar.getMainDamage(), GetAttributeValue(20)),
                        fromSkill = true
                    };
                    // The chained calls add both stun values to the same hit before it is dealt.
                    rInfo.AddAttribuleValue(AttributeType.STUN, GetAttributeValue(55))
                        .AddAttribuleValue(AttributeType.STUN_DURATION, GetAttributeValue(57));
                    rTarget.getHit(rInfo);
                }
            }
        }

        protected override bool hasTarget()
        {
            return getCharacter().getCharacterState().isState(GameCharacterState.ATTACK) && getCharacter().getAttackController().getCurrentEnemy() != null;
        }

        protected override string getSkillAnimation()
        {
            return "skill2";
        }
    }
}
