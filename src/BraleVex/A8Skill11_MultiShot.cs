/*
 * Passive multi-shot. When a ranged attack is released, with a chance of attribute 187 out of 100,
 * it copies the attack onto every opponent within the widest weapon's range except the original
 * target. A counter field marks a multi-shot in progress, so a release reached while the extra
 * damage is being dealt does not start another one. The original release then continues through
 * the base class either way.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// Bắn nhiều mũi tên / Bắn giao thoa
    /// </summary>
    public class A8Skill11_MultiShot : BasePassiveSkillBehavior
    {
        /// <summary>
        /// Reused target list, created on first use and cleared by each findTarget call.
        /// </summary>
        private List<GameCharacterController> mTargets;
        /// <summary>
        /// Non-zero only while the extra hits are being dealt; it is reset to 0 afterwards.
        /// </summary>
        private int mMultiShotTargetCount;

        public override bool onReleaseDamage(ref AttackInfo pInfo, AttackTactics pAttackTactics)
        {
            // The counter is checked first, so a release reached while extra hits are still being
            // dealt skips both this branch and the chance roll.
            if (mMultiShotTargetCount <= 0 && pAttackTactics.weapon.isRange() &&
                MathUtils.randomChance(GetAttributeValue(187), 100f))
            {
                findTarget();
                // When no target is found the counter stays 0, but the loop below has nothing to
                // deal.
                mMultiShotTargetCount = mTargets.Count;

                if (mTargets.Count > 0)
                {
                    for (int i = 0; i < mTargets.Count; ++i)
                    {
                        GameCharacterController t = mTargets[i];
                        // The original target is skipped because the attack that triggered this
                        // call already hits it.
                        if (t != pAttackTactics.target)
                        {
                            AttackController atkCtr = getCharacter().getAttackController();
                            // Each extra hit works on a clone of the tactics, so setting its
                            // target leaves the original tactics unchanged.
                            var atkTactics = pAttackTactics.clone();
                            atkTactics.target = t;
                            getCharacter().getAttackController().dealDamage(atkTactics);
                        }
                    }
                }

                mMultiShotTargetCount = 0;
            }

            return base.onReleaseDamage(ref pInfo, pAttackTactics);
        }

        /// <summary>
        /// Đảm bảo spawn skill ngay lập tức, sau khi cast xong mới hiện animation hiệu ứng kỹ năng
        /// </summary>
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
        }

        protected override bool hasTarget()
        {
            return getCharacter().getCharacterState().isState(STATE.MOVE) &&
                   getCharacter().getAttackController().getCurrentEnemy() != null;
        }

        public override Rect getEffectRange()
        {
            var communityAreaPosition = getCharacter().transform.position;
            return new Rect(communityAreaPosition.x, communityAreaPosition.y, 0, 0);
        }

        protected override string getSkillAnimation()
        {
            return "skill2";
        }

        /// <summary>
        /// Collects, in army order, every opponent that passes checkTarget. The list may include
        /// the original target, which the caller skips.
        /// </summary>
        private void findTarget()
        {
            if (mTargets == null)
            {
                mTargets = new List<GameCharacterController>();
            }

            mTargets.Clear();
            AttackController atkCtr = getCharacter().getAttackController();
            GameCharacterController enemy = atkCtr.getCurrentEnemy();
            AttackData weapon = atkCtr.getWidestRangeWeapon();

            var opponentArmy = getCharacter().getOpponentArmy();

            int c = opponentArmy.Count;
            if (c > 0)
            {
                for (int i = 0; i < c; ++i)
                {
                    GameCharacterController target = opponentArmy[i];
                    if (checkTarget(target, atkCtr, weapon))
                    {
                        mTargets.Add(target);
                    }
                }
            }
        }

        private bool checkTarget(GameCharacterController pTarget, AttackController pAtkCtr, AttackData pWeapon)
        {
            if (pTarget && pAtkCtr.isTargetInAttackRange(pWeapon, pTarget))
            {
                return true;
            }

            return false;
        }
    }
}
