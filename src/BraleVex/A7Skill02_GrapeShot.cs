/*
 * Active skill that, on its combat event, hits every targetable opposing unit overlapping an
 * ellipse around the owner, for attribute 53 applied to a computed release damage. When
 * A7Skill11_ArmorBreak is enabled, it is applied to each hit unit that survives.
 */
namespace BraleVex
{
    public class A7Skill02_GrapeShot : BaseSkillBehavior
    {
        /// <summary>
        /// x is twice attribute 51 and y is attribute 52, both read for this type. For example, 3
        /// and 4 give (6, 4).
        /// </summary>
        private UnityEngine.Vector2 getShootArea()
        {
            return new UnityEngine.Vector2(GetAttributeValue(51, GetType()) * 2, GetAttributeValue(52, GetType()));
        }

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController rChar = getCharacter();
            AnimCfg rAnim = rChar.getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && rAnim.isConfig(AnimCfgEvent.COMBAT_ACTION, pEventName))
            {
                System.Collections.Generic.List<GameCharacterController> rEnemyArmy = rChar.getOpponentArmy();
                int rCount = rEnemyArmy.Count;
                // There is no tower fallback here, so with no opposing units the shot does
                // nothing.
                if (rEnemyArmy.Count > 0)
                {
                    AttackController rAtkController = rChar.getAttackController();
                    // Base damage comes from calcReleaseDamage on the main attack data with true
                    // and false flags, and only its damage field is kept.
                    var rDamage = rAtkController.calcReleaseDamage(rAtkController.getMainAttackData(), true, false).damage;
                    rDamage = LogicGeneral.calcPercentage(rDamage, GetAttributeValue(53));
                    UnityEngine.Vector3 rCenter = rChar.transform.position;
                    UnityEngine.Vector2 rShootArea = getShootArea();
                    UnityEngine.Vector2 rOffsetRange = LogicGeneral.getEllipseRange(rShootArea.x);
                    // Half of the area's y becomes a symmetric band, so y 4 passes -2 and 2. These
                    // go in the start and end slots where the blast skills pass 0 and 360.
                    float rOffsetZ = rShootArea.y * 0.5f;
                    for (int i = 0; i < rCount; ++i)
                    {
                        GameCharacterController rChar2 = rEnemyArmy[i];
                        if (rChar2.canBeTarget(getCharacter().getCharacterType())
                            && ralderix.MathUtils.intersectOrOverlapEllipseRectangle(rCenter, rOffsetRange.x, rOffsetRange.y, rChar2.getCollisionRect(), -rOffsetZ, rOffsetZ, !rChar.isFaceToLeft()))
                        {
                            AttackInfo rInfo = new AttackInfo()
                            {
                                killer = getCharacter(),
                                damage = rDamage,
                                fromSkill = true
                            };
                            rChar2.getHit(rInfo);

                            // ArmorBreak only applies to units still alive after this hit.
                            if (rChar2.getCharacterState().isAlive())
                            {
                                A7Skill11_ArmorBreak rSkill = getCharacter().getSkillController().getSkill<A7Skill11_ArmorBreak>();
                                if (rSkill != null && rSkill.isEnable())
                                {
                                    rSkill.dealEffect(rChar2);
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override bool hasTarget()
        {
            AttackController rAtkController = getCharacter().getAttackController();
            GameCharacterController rCurEnemy = rAtkController.getCurrentEnemy();
            float rBigRange = getShootArea().x;
            // hasTarget uses a different shape from the cast: (0, area x) is given to the
            // controller's own range test.
            UnityEngine.Vector2 rOffsetRange = new UnityEngine.Vector2(0f, rBigRange);
            return rCurEnemy != null && rCurEnemy.canBeTarget(getCharacter().getCharacterType()) && rAtkController.isTargetInAttackRange(rOffsetRange, rCurEnemy, true);
        }

        public override UnityEngine.Rect getEffectRange()
        {
            UnityEngine.Vector3 rPos = getCharacter().transform.position;
            return new UnityEngine.Rect(rPos.x, rPos.y, 0f, 0f);
        }

        protected override string getSkillAnimation()
        {
            return "skill2";
        }
    }
}
