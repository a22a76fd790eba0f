/*
 * An active strike that runs on the skill animation's hit event. It damages every targetable enemy
 * whose collision rectangle touches an ellipse centred on the current enemy. The damage is
 * attribute 20 taken as a percentage of the owner's main damage; it is computed once and shared by
 * every hit. The ellipse size is attribute 36, read with A4Skill05_DivineBlessing's type passed
 * in. hasTarget lets the skill fire only while the owner is attacking and has a current enemy.
 */
namespace BraleVex
{
    public class A4Skill01_HolySword : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController rChar = getCharacter();
            AnimCfg rAnim = rChar.getAnimationController().getAnimConfig();
            // Both the animation name and the configured skill event must match, so other events
            // of the same animation are ignored.
            if (pAnimationName == getSkillAnimation() && rAnim.isConfig(AnimCfg.ANIM_SKILL, pEventName))
            {
                GameCharacterController rTarget = rChar.getAttackController().getCurrentEnemy();
                // With no current enemy there is no centre for the ellipse, so the cast does
                // nothing.
                if (rTarget != null)
                {
                    ralderix.BigNumberAlpha rDamage = LogicGeneral.calcPercentage(rChar.getMainDamage(), GetAttributeValue(20));
                    UnityEngine.Vector2 rRange = LogicGeneral.getEllipseRange(GetAttributeValue(36, GetType(), typeof(A4Skill05_DivineBlessing)));
                    UnityEngine.Vector3 rCenter = rTarget.transform.position;
                    var rEnemyArmy = rChar.getOpponentArmy();
                    // Iterates from the end, so an entry removed from the army during getHit does
                    // not make the loop skip the next enemy.
                    for (int i = rEnemyArmy.Count - 1; i >= 0; i--)
                    {
                        GameCharacterController rEnemy = rEnemyArmy[i];
                        if (rEnemy.canBeTarget(rChar.getCharacterType())
                            && ralderix.MathUtils.intersectOrOverlapEllipseRectangle(rCenter, rRange.x, rRange.y, rEnemy.getCollisionRect()))
                        {
                            rEnemy.getHit(new AttackInfo()
                            {
                                killer = rChar,
                                damage = rDamage,
                                fromSkill = true
                            });
                        }
                    }
                }
            }
        }

        protected override bool hasTarget()
        {
            return getCharacter().getCharacterState().isState(GameCharacterState.ATTACK) && getCharacter().getAttackController().getCurrentEnemy() != null;
        }

        protected override string getSkillAnimation()
        {
            return "skill1";
        }
    }
}
