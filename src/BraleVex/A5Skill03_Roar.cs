/*
 * An area debuff. On the skill animation's hit event, every targetable enemy whose collision
 * rectangle touches an ellipse (attribute 36) centred on the owner gets a STRONG effect. Its power
 * is minus attribute 184 and it lasts the skill duration. It uses the same STRONG id that
 * PowerOfLove applies with a positive value. hasTarget lets it fire only while the owner is
 * attacking and has a current enemy.
 */
namespace BraleVex
{
    public class A5Skill03_Roar : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController rChar = getCharacter();
            AnimCfg rAnim = rChar.getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && rAnim.isConfig(AnimCfg.ANIM_SKILL, pEventName))
            {
                float rDuration = getSkillDuration();
                float rValue = GetAttributeValue(184);
                UnityEngine.Vector2 rRange = LogicGeneral.getEllipseRange(GetAttributeValue(36));
                // Centred on the owner itself, unlike HolySword, which centres its ellipse on the
                // target.
                UnityEngine.Vector3 rCenter = rChar.transform.position;
                var rEnemyArmy = rChar.getOpponentArmy();
                for (int i = rEnemyArmy.Count - 1; i >= 0; i--)
                {
                    GameCharacterController rEnemy = rEnemyArmy[i];
                    if (rEnemy.canBeTarget(rChar.getCharacterType())
                        && ralderix.MathUtils.intersectOrOverlapEllipseRectangle(rCenter, rRange.x, rRange.y, rEnemy.getCollisionRect()))
                    {
                        rEnemy.addEffect(this, EffectType.STRONG, rDuration, -rValue);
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
            return "skill3";
        }
    }
}
