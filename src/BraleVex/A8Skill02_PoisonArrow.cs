/*
 * Active poison-arrow skill, cast with the "skill2" animation while the character is moving and
 * has a current enemy. On the animation's trigger event, it picks a target within reach of the
 * widest weapon and fires bullet type 1 at it. With no target, it fires straight ahead to that
 * weapon's maximum range. The hit callback attaches a damage-over-time effect, runs the
 * AcidicPoison and ParalyzingPoison passives, and then deals the hit. An enabled WellPrepared
 * passive shortens the cooldown.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// Mũi tên độc
    /// Sát thương và tác dụng chậm
    /// </summary>
    public class A8Skill02_PoisonArrow : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController character = getCharacter();
            AnimCfg animCfg = character.getAnimationController().getAnimConfig();

            // Only the configured trigger event of this skill's own animation fires the arrow; any
            // other event reaching this handler is ignored.
            if (pAnimationName == getSkillAnimation() && animCfg.isConfig(DATA_FIELD_TYPE.TRIGGER, pEventName))
            {
                GameCharacterController targetEnemy = findTarget();
                ProjectileBulletAttackController atkCtr =
                    character.getAttackController() as ProjectileBulletAttackController;

                RangeBulletAction bulletAction = new RangeBulletAction(null);
                bulletAction.hitTargetAction = dealEffect;
                ProjectileBulletController bullet = atkCtr.obtainBullet(1);
                if (targetEnemy != null)
                {
                    atkCtr.fireBullet(bullet, targetEnemy, bulletAction);
                }
                else
                {
                    // k flips the offset with facing. With a range of 12 while facing left, the
                    // aim point is 12 units to the left at the character's height.
                    int k = character.isFaceToLeft() ? -1 : 1;
                    Vector3 targetPos = character.transform.position +
                                        new Vector3(k * atkCtr.getWidestRangeWeapon().getMaxAttackRange(), 0);
                    ProjectileBulletAttackController.fireBullet(bullet, getCharacter(), targetPos,
                        Vector3.zero, getCharacter().transform.position.y, null, bulletAction);
                }
            }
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
        /// Example: a base cooldown of 10 with WellPrepared attribute 34 at 20 passes 80 to
        /// calcPercentage. Any result of zero or below is raised to 0.001.
        /// </summary>
        protected override float getSkillCooldown()
        {
            float cd = base.getSkillCooldown();
            A8Skill10_WellPrepared skill10 = getCharacter().getSkillController().getSkill<A8Skill10_WellPrepared>();
            if (skill10 != null && skill10.isEnable())
            {
                cd = skill10.dealEffect(cd);
            }

            return cd;
        }

        /// <summary>
        /// Returns the current enemy if it is in range of the widest weapon. Otherwise it returns
        /// the first member of the opponent army, in list order, that is in that range, or null if
        /// none is.
        /// </summary>
        private GameCharacterController findTarget()
        {
            AttackController atkCtr = getCharacter().getAttackController();
            GameCharacterController enemy = atkCtr.getCurrentEnemy();
            AttackData weapon = atkCtr.getWidestRangeWeapon();

            if (checkTarget(enemy, atkCtr, weapon))
            {
                return enemy;
            }

            var opponentArmy = getCharacter().getOpponentArmy();

            int c = opponentArmy.Count;
            if (c > 0)
            {
                for (int i = 0; i < c; ++i)
                {
                    GameCharacterController target = opponentArmy[i];
                    if (checkTarget(target, atkCtr, weapon))
                    {
                        return target;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the implicit bool test on the target, so a null target fails before any range
        /// check.
        /// </summary>
        private bool checkTarget(GameCharacterController pTarget, AttackController pAtkCtr, AttackData pWeapon)
        {
            if (pTarget && pAtkCtr.isTargetInAttackRange(pWeapon, pTarget))
            {
                return true;
            }

            return false;
        }

        private void dealEffect(ProjectileBulletController pBullet, GameCharacterController target)
        {
            GameCharacterController character = getCharacter();
            // Checked at impact rather than at firing, so a target that can no longer be targeted
            // by this character's type takes neither effects nor damage.
            if (target && target.canBeTarget(character.getCharacterType()))
            {
                // Damage is attribute 20 percent of main damage as read at impact, and the same
                // value seeds the damage-over-time.
                BigNumberAlpha dmg = LogicGeneral.calcPercentage(character.getMainDamage(),
                    GetAttributeValue(20));
                AttackInfo info = new AttackInfo()
                {
                    killer = character,
                    damage = dmg,
                    fromSkill = true,
                };

                SkillController skills = character.getSkillController();
                // Added with value -1; damage is attached only when the effect comes back as an
                // EffectHpQuantity.
                DurationEffect effect = target.addEffect(this, (int)STATE.DOT_AUTO_DETECT_DAMAGE, getSkillDuration(), -1f);
                if (effect != null)
                {
                    var d = effect as EffectHpQuantity;
                    if (d != null)
                    {
                        d.addEffect(character, dmg);
                    }
                }

                // The armour and paralysis passives run before getHit, so their effects are
                // already added to the target when this hit lands.
                A8Skill06_AcidicPoison skill1 = skills.getSkill<A8Skill06_AcidicPoison>();
                if (skill1 != null && skill1.isEnable())
                {
                    skill1.dealEffect(target);
                }

                A8Skill04_ParalyzingPoison skill4 = skills.getSkill<A8Skill04_ParalyzingPoison>();
                if (skill4 != null && skill4.isEnable())
                {
                    skill4.dealEffect(target);
                }

                target.getHit(info, false);
            }
        }
    }
}
