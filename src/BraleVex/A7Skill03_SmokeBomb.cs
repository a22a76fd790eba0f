/*
 * Active skill that, on its combat event, applies an area debuff at once at the current enemy, or
 * at maximum weapon range ahead when there is none. It is offered only against an enemy that has a
 * range attack and lies in the attribute 36 ellipse around the owner or the maximum-range point.
 * dealEffect copies the opposing army, or the tower if the army is empty. checkTarget gives each
 * targetable ranged unit in the ellipse a timed negative STRONG effect, the A7Skill09_TearGas
 * effect when that skill is enabled, and a hit visual.
 */
namespace BraleVex
{
    public class A7Skill03_SmokeBomb : BaseSkillBehavior
    {
        /// <summary>
        /// Refilled by dealEffect before each checkTarget pass.
        /// </summary>
        System.Collections.Generic.List<GameCharacterController> mTargetList;

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController rChar = getCharacter();
            AnimCfg rAnim = rChar.getAnimationController().getAnimConfig();
            // Only the COMBAT_ACTION event of this skill's own animation triggers the bomb.
            if (pAnimationName == getSkillAnimation() && rAnim.isConfig(AnimCfgEvent.COMBAT_ACTION, pEventName))
            {
                ProjectileBulletAttackController rAtkController = rChar.getAttackController() as ProjectileBulletAttackController;
                GameCharacterController rCurEnemy = rAtkController.getCurrentEnemy();
                // No bullet is fired here, and the effect lands immediately at the chosen point.
                if (rCurEnemy != null)
                {
                    UnityEngine.Vector3 rPosition = rCurEnemy.transform.position;
                    dealEffect(rPosition);
                }
                else
                {
                    int rFaceDir = rChar.isFaceToLeft() ? -1 : 1;
                    // The fallback point is the widest weapon's maximum range in the facing
                    // direction. For example, 5 facing right gives the owner's x plus 5.
                    UnityEngine.Vector3 rPosition = rChar.transform.position + new UnityEngine.Vector3(rFaceDir * rAtkController.getWidestRangeWeapon().getMaxAttackRange(), 0f);
                    dealEffect(rPosition);
                }
            }
        }

        protected override bool hasTarget()
        {
            AttackController rAtkController = getCharacter().getAttackController();
            GameCharacterController rCurEnemy = rAtkController.getCurrentEnemy();
            UnityEngine.Vector2 rOffsetRange = LogicGeneral.getEllipseRange(GetAttributeValue(36));
            GameCharacterController rThis = getCharacter();
            float rBigRange = rAtkController.getWidestRangeWeapon().getMaxAttackRange();
            UnityEngine.Vector3 rThisPos = rThis.transform.position;
            UnityEngine.Vector3 rThisMaxRange = rThisPos + (rThis.isFaceToLeft() ? new UnityEngine.Vector3(-rBigRange, 0f, 0f) : new UnityEngine.Vector3(rBigRange, 0f, 0f));
            // A non-null getRangeAttack limits the skill to enemies with a range attack, so
            // enemies without one never make it ready.
            return rCurEnemy != null && rCurEnemy.canBeTarget(getCharacter().getCharacterType()) && rCurEnemy.getData().getRangeAttack() != null && (AttackController.isTargetInAttackRange(rThisPos, rOffsetRange, rCurEnemy, true, false)
                || AttackController.isTargetInAttackRange(rThisMaxRange, rOffsetRange, rCurEnemy, true, false));
        }

        public override UnityEngine.Rect getEffectRange()
        {
            UnityEngine.Vector3 rPos = getCharacter().transform.position;
            return new UnityEngine.Rect(rPos.x, rPos.y, 0f, 0f);
        }

        protected override string getSkillAnimation()
        {
            return "skill3";
        }

        private void checkTarget(UnityEngine.Vector3 pBulletPosition)
        {
            int rCount = mTargetList.Count;
            if (rCount > 0)
            {
                GameCharacterController rThis = getCharacter();
                // Attribute 36 is the same ellipse source hasTarget uses, so readiness and effect
                // share one size.
                UnityEngine.Vector2 rOffsetRange = LogicGeneral.getEllipseRange(GetAttributeValue(36));
                float rDuration = getSkillDuration();
                float rValue = GetAttributeValue(178);
                int rStart = 0;
                int rEnd = 360;

                // Looked up once per cast, outside the loop.
                A7Skill09_TearGas rSkill = rThis.getSkillController().getSkill<A7Skill09_TearGas>();
                for (int rCount2 = 0; rCount2 < rCount; ++rCount2)
                {
                    GameCharacterController rChar = mTargetList[rCount2];
                    // The range-attack filter applies again, so units without a range attack
                    // inside the area are untouched. This overlap test gets an extra true argument
                    // that the blast skills do not pass.
                    if (rChar != null && rChar.canBeTarget(rThis.getCharacterType()) && rChar.getData().getRangeAttack() != null
                        && ralderix.MathUtils.intersectOrOverlapEllipseRectangle(pBulletPosition, rOffsetRange.x, rOffsetRange.y, rChar.getCollisionRect(), rStart, rEnd, !rThis.isFaceToLeft(), true))
                    {
                        // The STRONG value is attribute 178 negated and lasts the skill duration,
                        // so 20 gives -20.
                        rChar.addEffect(this, EffectType.STRONG, rDuration, -rValue);
                        if (rSkill != null && rSkill.isEnable())
                        {
                            rSkill.dealEffect(rChar);
                        }

                        //vfx
                        FxA3PotionBrewHitDeBuff rFx = InGameFxManager.getInstance().obtainFx<FxA3PotionBrewHitDeBuff>();
                        // The visual is skipped when obtainFx returns null, but the debuff has
                        // already been applied.
                        if (rFx != null)
                        {
                            rFx.startFx(rChar.getTouchRect().center, rChar.getCurrentZOrder(), 0.5f);
                        }
                    }
                }
            }
        }

        private void dealEffect(UnityEngine.Vector3 pPosition)
        {
            var rEnemyArmy = getCharacter().getOpponentArmy();
            int rCount = rEnemyArmy.Count;

            if (mTargetList == null)
            {
                mTargetList = new System.Collections.Generic.List<GameCharacterController>();
            }
            mTargetList.Clear();
            for (int i = 0; i < rCount; ++i)
            {
                mTargetList.Add(rEnemyArmy[i]);
            }
            // The tower fallback applies only when no opposing units exist, and the tower must
            // still pass the range-attack filter to be affected.
            if (mTargetList.Count <= 0)
            {
                mTargetList.Add(getCharacter().getOpponentTower());
            }

            checkTarget(pPosition);
        }
    }
}
