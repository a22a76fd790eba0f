/*
 * Active ranged skill. It fires a bullet at the current enemy, or at maximum weapon range ahead
 * when there is none, and on ground impact deals area damage in two ellipses. hasTarget allows the
 * cast when the current enemy is in the inner ellipse around either the owner or the maximum-range
 * point. On impact, dealEffect copies the opposing army into mTargetList, falling back to the
 * opposing tower. checkTarget then hits each target in an ellipse and attaches BLEEDING and
 * SMALLER attributes. Ellipse sizes come from attributes 36 and 37, looked up with
 * A7Skill06_BigBlast.
 */
namespace BraleVex
{
    public class A7Skill01_BigBangShot : BaseSkillBehavior
    {
        /// <summary>
        /// Reused across impacts and refilled by dealEffect before each pair of checkTarget passes.
        /// </summary>
        System.Collections.Generic.List<GameCharacterController> mTargetList;

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController rChar = getCharacter();
            AnimCfg rAnim = rChar.getAnimationController().getAnimConfig();
            // Only the COMBAT_ACTION event of this skill's own animation fires the shot, and all
            // other events are ignored.
            if (pAnimationName == getSkillAnimation() && rAnim.isConfig(AnimCfgEvent.COMBAT_ACTION, pEventName))
            {
                ProjectileBulletAttackController rAtkController = rChar.getAttackController() as ProjectileBulletAttackController;
                RangeBulletAction rAction = new RangeBulletAction(null);
                // The bullet is set to ignore live targets, and all damage comes from this
                // hit-ground callback.
                rAction.hitGroundAction = dealEffect;

                GameCharacterController rCurEnemy = rAtkController.getCurrentEnemy();
                ProjectileBulletController rBullet = rAtkController.obtainBullet(0).setIgnoreLiveTarget(true);
                if (rCurEnemy != null)
                {
                    UnityEngine.Vector3 rPosition = rCurEnemy.transform.position;
                    ProjectileBulletAttackController.fireBullet(rBullet, getCharacter(),
                        rPosition, rCurEnemy.getMovementController().getVelocity(), rPosition.y, null, rAction);
                }
                else
                {
                    // With no enemy, the aim point is the widest weapon's maximum range in the
                    // facing direction. For example, range 6 facing left aims 6 units left of the
                    // owner, with zero velocity.
                    int rFaceDir = rChar.isFaceToLeft() ? -1 : 1;
                    UnityEngine.Vector3 rPosition = rChar.transform.position + new UnityEngine.Vector3(rFaceDir * rAtkController.getWidestRangeWeapon().getMaxAttackRange(), 0f);
                    ProjectileBulletAttackController.fireBullet(rBullet, getCharacter(),
                        rPosition, UnityEngine.Vector3.zero, rPosition.y, null, rAction);
                }
            }
        }

        protected override bool hasTarget()
        {
            AttackController rAtkController = getCharacter().getAttackController();
            GameCharacterController rCurEnemy = rAtkController.getCurrentEnemy();
            // The inner blast ellipse uses attribute 36 from this type and A7Skill06_BigBlast, the
            // same value the impact uses.
            UnityEngine.Vector2 rOffsetRange = LogicGeneral.getEllipseRange(GetAttributeValue(36, GetType(), typeof(A7Skill06_BigBlast)));
            GameCharacterController rThis = getCharacter();
            float rBigRange = rAtkController.getWidestRangeWeapon().getMaxAttackRange();
            UnityEngine.Vector3 rThisPos = rThis.transform.position;
            UnityEngine.Vector3 rThisMaxRange = rThisPos + (rThis.isFaceToLeft() ? new UnityEngine.Vector3(-rBigRange, 0f, 0f) : new UnityEngine.Vector3(rBigRange, 0f, 0f));
            // The enemy must exist, be targetable by the owner's type, and overlap the ellipse
            // centred on either the owner or the maximum-range point.
            return rCurEnemy != null && rCurEnemy.canBeTarget(getCharacter().getCharacterType()) && (AttackController.isTargetInAttackRange(rThisPos, rOffsetRange, rCurEnemy, true, false)
                || AttackController.isTargetInAttackRange(rThisMaxRange, rOffsetRange, rCurEnemy, true, false));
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

        private void checkTarget(UnityEngine.Vector3 pCenter, float pRangeX, ralderix.BigNumberAlpha pDamage)
        {
            int rCount = mTargetList.Count;
            if (rCount > 0)
            {
                GameCharacterController rThis = getCharacter();
                UnityEngine.Vector2 rOffsetRange = LogicGeneral.getEllipseRange(pRangeX);
                int rStart = 0;
                int rEnd = 360;
                // The 0 to 360 span makes the overlap test cover every direction. Null entries,
                // such as a null tower, are skipped.
                for (int rCount2 = 0; rCount2 < rCount; ++rCount2)
                {
                    GameCharacterController rChar = mTargetList[rCount2];
                    if (rChar != null && rChar.canBeTarget(getCharacter().getCharacterType())
                        && ralderix.MathUtils.intersectOrOverlapEllipseRectangle(pCenter, rOffsetRange.x, rOffsetRange.y, rChar.getCollisionRect(), rStart, rEnd, !rThis.isFaceToLeft()))
                    {
                        AttackInfo rInfo = new AttackInfo()
                        {
                            killer = getCharacter(),
                            damage = pDamage,
                            fromSkill = true
                        };
                        // Each hit carries a BLEEDING attribute equal to attribute 55 and a
                        // SMALLER attribute equal to the skill duration.
                        rInfo.AddAttribuleValue(AttackAttributeCfg.BLEEDING, GetAttributeValue(55));
                        rInfo.AddAttribuleValue(AttackAttributeCfg.SMALLER, getSkillDuration());
                        rChar.getHit(rInfo);
                    }
                }
            }
        }

        private void dealEffect(ProjectileBulletController pBullet)
        {
            var rEnemyArmy = getCharacter().getOpponentArmy();
            int rCount = rEnemyArmy.Count;

            if (mTargetList == null)
            {
                mTargetList = new System.Collections.Generic.List<GameCharacterController>();
            }
            // The list is cleared and refilled on each impact, so units from a previous impact do
            // not carry over.
            mTargetList.Clear();
            for (int i = 0; i < rCount; ++i)
            {
                mTargetList.Add(rEnemyArmy[i]);
            }
            // With no opposing units, the tower becomes the only candidate.
            if (mTargetList.Count <= 0)
            {
                mTargetList.Add(getCharacter().getOpponentTower());
            }

            // Inner damage is the owner's main damage passed through calcPercentage with attribute
            // 20.
            var rDamage = LogicGeneral.calcPercentage(getCharacter().getMainDamage(), GetAttributeValue(20));
            checkTarget(pBullet.transform.position, GetAttributeValue(36, GetType(), typeof(A7Skill06_BigBlast)), rDamage);
            // The outer pass deals half of that, so an inner 200 gives an outer 100. A unit inside
            // both ellipses is hit in both passes.
            var rExtraDamage = rDamage * 0.5f;
            checkTarget(pBullet.transform.position, GetAttributeValue(37, GetType(), typeof(A7Skill06_BigBlast)), rExtraDamage);
        }
    }
}
