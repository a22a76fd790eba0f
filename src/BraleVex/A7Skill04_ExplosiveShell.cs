/*
 * Passive skill that, on a range weapon's damage release, may fire an extra shell at the current
 * enemy or at maximum range ahead. On ground impact it deals the owner's main damage to every
 * targetable unit overlapping the attribute 36 ellipse. When the shell fires, onReleaseDamage
 * returns true instead of deferring to the base class. Impact targets come from a new copy of the
 * opposing army, or the opposing tower when the army is empty.
 */
namespace BraleVex
{
    public class A7Skill04_ExplosiveShell : BasePassiveSkillBehavior
    {
        /// <summary>
        /// Refilled on each impact by dealEffect.
        /// </summary>
        System.Collections.Generic.List<GameCharacterController> mTargetList;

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
            // Only range weapons roll, with a chance of attribute 179 out of 100, so 10 fires a
            // shell on about one release in ten.
            if (pInfo.weapon.isRange() && ralderix.MathUtils.randomChance(GetAttributeValue(179), 100f))
            {
                GameCharacterController rChar = getCharacter();
                ProjectileBulletAttackController rAtkController = rChar.getAttackController() as ProjectileBulletAttackController;
                GameCharacterController rCurEnemy = rAtkController.getCurrentEnemy();
                RangeBulletAction rAction = new RangeBulletAction(null);
                rAction.hitGroundAction = dealEffect;

                // Bullet 0 is set to ignore live targets, and the damage comes from the hit-ground
                // callback.
                ProjectileBulletController rBullet = rAtkController.obtainBullet(0).setIgnoreLiveTarget(true);
                if (rCurEnemy != null)
                {
                    UnityEngine.Vector3 rPosition = rCurEnemy.transform.position;
                    ProjectileBulletAttackController.fireBullet(rBullet, getCharacter(),
                        rPosition, rCurEnemy.getMovementController().getVelocity(), rPosition.y, null, rAction);
                }
                else
                {
                    int rFaceDir = rChar.isFaceToLeft() ? -1 : 1;
                    UnityEngine.Vector3 rPosition = rChar.transform.position + new UnityEngine.Vector3(rFaceDir * rAtkController.getWidestRangeWeapon().getMaxAttackRange(), 0f);
                    ProjectileBulletAttackController.fireBullet(rBullet, getCharacter(),
                        rPosition, UnityEngine.Vector3.zero, rPosition.y, null, rAction);
                }

                // True is returned whenever a shell is fired. Otherwise the base class decides the
                // result.
                return true;
            }
            return base.onReleaseDamage(ref pInfo, pAttackTactics);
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
                // The 0 to 360 span covers every direction. There is a single ellipse with full
                // damage, not BigBangShot's second half-damage ring.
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
            // Cleared before the refill so a previous impact's targets are not reused.
            mTargetList.Clear();
            for (int i = 0; i < rCount; ++i)
            {
                mTargetList.Add(rEnemyArmy[i]);
            }
            if (mTargetList.Count <= 0)
            {
                mTargetList.Add(getCharacter().getOpponentTower());
            }

            // Main damage is read at impact time, not when the shell was fired.
            var rDamage = getCharacter().getMainDamage();
            checkTarget(pBullet.transform.position, GetAttributeValue(36), rDamage);
        }
    }
}
