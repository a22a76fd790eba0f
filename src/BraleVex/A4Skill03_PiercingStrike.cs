/*
 * An active line attack. On the skill animation's hit event, every targetable enemy touching a
 * zone in front of the owner takes attribute 20 as a percentage of the owner's main damage, with
 * an ARMOR attribute (42) added to the hit. getStrikeArea sizes both the zone used for the hit and
 * the reach hasTarget checks, so the skill fires only when the current enemy is within the length
 * it would strike.
 */
namespace BraleVex
{
    public class A4Skill03_PiercingStrike : BaseSkillBehavior
    {
        /// <summary>
        /// x is twice attribute 69, read with A4Skill09_PowerfullLunge's type, and y is attribute
        /// 70; for example, 69 = 3 and 70 = 2 give (6, 2).
        /// </summary>
        private UnityEngine.Vector2 getStrikeArea()
        {
            return new UnityEngine.Vector2(GetAttributeValue(69, GetType(), typeof(A4Skill09_PowerfullLunge)) * 2, GetAttributeValue(70));
        }

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController rChar = getCharacter();
            AnimCfg rAnim = rChar.getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && rAnim.isConfig(AnimCfg.ANIM_SKILL, pEventName))
            {
                ralderix.BigNumberAlpha rDamage = LogicGeneral.calcPercentage(rChar.getMainDamage(), GetAttributeValue(20));
                UnityEngine.Vector2 rArea = getStrikeArea();
                UnityEngine.Vector2 rRange = LogicGeneral.getEllipseRange(rArea.x);
                // The area's y is split into symmetric bounds for the overlap test; for example, y
                // = 2 gives -1 and 1.
                float rHalfWidth = rArea.y * 0.5f;
                UnityEngine.Vector2 rPos = rChar.transform.position;
                var rEnemyArmy = rChar.getOpponentArmy();
                for (int i = rEnemyArmy.Count - 1; i >= 0; i--)
                {
                    GameCharacterController rEnemy = rEnemyArmy[i];
                    // The last argument, !isFaceToLeft, tells the overlap test which way the owner
                    // faces, so the zone follows its facing.
                    if (rEnemy.canBeTarget(rChar.getCharacterType())
                        && ralderix.MathUtils.intersectOrOverlapEllipseRectangle(rPos, rRange.x, rRange.y, rEnemy.getCollisionRect(), -rHalfWidth, rHalfWidth, !rChar.isFaceToLeft()))
                    {
                        AttackInfo rInfo = new AttackInfo()
                        {
                            killer = rChar,
                            damage = rDamage,
                            fromSkill = true
                        };
                        rInfo.AddAttribuleValue(AttributeType.ARMOR, GetAttributeValue(42));
                        rEnemy.getHit(rInfo);
                    }
                }
            }
        }

        protected override bool hasTarget()
        {
            AttackController rAtkController = getCharacter().getAttackController();
            GameCharacterController rCurEnemy = rAtkController.getCurrentEnemy();
            // Only y is set, to the strike length from getStrikeArea, with 0 as x, so the reach
            // checked matches the length that sizes the hit zone.
            UnityEngine.Vector2 rRange = new UnityEngine.Vector2(0f, getStrikeArea().x);
            return rCurEnemy != null && rCurEnemy.canBeTarget(getCharacter().getCharacterType()) && rAtkController.isTargetInAttackRange(rRange, rCurEnemy);
        }

        protected override string getSkillAnimation()
        {
            return "skill3";
        }
    }
}
