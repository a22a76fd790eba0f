/*
 * Passive heavy-ball shot. When a ranged attack is released while there is a current enemy, it
 * fires its own bullet, which can hit up to the number of targets given by attribute 41. On each
 * hit, the bullet callback deals the stored damage scaled by 100 minus attribute 180 and saves the
 * result in a field, so the next hit starts from that lower value. After each hit, an enabled
 * BurningOil passive adds its burn. The skill never picks a target or casts on its own, and its
 * effect range is a zero-size rect at the character's position.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class A7Skill05_HeavyBall : BasePassiveSkillBehavior
    {
        /// <summary>
        /// Damage carried from hit to hit of the bullet. It is set from the released attack and
        /// overwritten after every hit, so a newer release replaces whatever was left.
        /// </summary>
        private BigNumberAlpha mOrginDamage;

        /// <summary>
        /// Đảm bảo spawn skill ngay lập tức, sau khi cast xong mới hiện animation hiệu ứng kỹ năng
        /// </summary>
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
        }

        protected override bool hasTarget()
        {
            return false;
        }

        public override Rect getEffectRange()
        {
            var communityAreaPosition = getCharacter().transform.position;
            return new Rect(communityAreaPosition.x, communityAreaPosition.y, 0, 0);
        }

        /// <summary>
        /// Returns true only when the weapon is ranged and a current enemy exists, after firing the
        /// bullet; otherwise it returns false. pInfo is not changed on either path.
        /// </summary>
        public override bool onReleaseDamage(ref AttackInfo pInfo, AttackTactics pAttackTactics)
        {
            if (pInfo.weapon.isRange())
            {
                GameCharacterController character = getCharacter();
                ProjectileBulletAttackController atkCtr = character.getAttackController() as ProjectileBulletAttackController;
                GameCharacterController enemy = atkCtr.getCurrentEnemy();
                if (enemy != null)
                {
                    // Captured before firing because dealEffect runs later, when the bullet lands,
                    // and has no access to pInfo.
                    mOrginDamage = pInfo.damage;
                    RangeBulletAction bulletAction = new RangeBulletAction(null);
                    bulletAction.hitTargetAction = dealEffect;
                    ProjectileBulletController bullet = atkCtr.obtainBullet(0)
                        .setMaxTargetHit((int)GetAttributeValue(41));
                    if (enemy != null)
                    {
                        atkCtr.fireBullet(bullet, enemy, bulletAction);
                    }
                    else
                    {
                        int k = character.isFaceToLeft() ? -1 : 1;
                        Vector3 targetPos = character.transform.position +
                                            new Vector3(k * atkCtr.getWidestRangeWeapon().getMaxAttackRange(), 0);
                        ProjectileBulletAttackController.fireBullet(bullet, getCharacter(), targetPos,
                            Vector3.zero, getCharacter().transform.position.y, null, bulletAction);
                    }

                    return true;
                }
            }

            return false;
        }

        private void dealEffect(ProjectileBulletController pBullet, GameCharacterController pTarget)
        {
            // e is the percentage kept on each hit. With attribute 180 at 30, e is 70, so 1000 is
            // passed to calcPercentage with 70, and the next hit works from that result. At 100 or
            // more, e is clamped to 1 so the percentage passed on stays positive.
            float e = 100 - GetAttributeValue(180);
            if (e <= 0)
            {
                e = 1;
            }

            BigNumberAlpha dmg = LogicGeneral.calcPercentage(mOrginDamage, e);
            mOrginDamage = dmg;
            AttackInfo info = new AttackInfo()
            {
                killer = pBullet.getOwner(),
                damage = dmg,
                crit = false,
                fromSkill = true,
            };
            pTarget.getHit(info, false);
            // BurningOil is looked up on every hit and runs only if the character has it and it is
            // enabled.
            A7Skill10_BurningOil skill10 = getCharacter().getSkillController().getSkill<A7Skill10_BurningOil>();
            if (skill10 != null && skill10.isEnable())
            {
                skill10.dealEffect(pTarget);
            }
        }
    }
}
