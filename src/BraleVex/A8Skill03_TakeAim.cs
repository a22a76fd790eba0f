/*
 * Fires an aimed projectile when the skill animation reaches a configured trigger event, and
 * applies damage only when that projectile hits. The target is the current enemy if the
 * widest-range weapon reaches it, otherwise the first opponent in army order that it reaches. On
 * hit, the damage is built from main damage and attribute 20, and certain other skills are applied
 * to the target first if they are enabled. The cooldown can be passed through another skill's
 * effect.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// Nhắm Mục Tiêu
    /// </summary>
    public class A8Skill03_TakeAim : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController character = getCharacter();
            AnimCfg animCfg = character.getAnimationController().getAnimConfig();

            // Both checks must pass, so events from other animations, or events that are not
            // triggers, fire nothing.
            if (pAnimationName == getSkillAnimation() && animCfg.isConfig(DATA_FIELD_TYPE.TRIGGER, pEventName))
            {
                GameCharacterController targetEnemy = findTarget();
                ProjectileBulletAttackController atkCtr =
                    character.getAttackController() as ProjectileBulletAttackController;

                // Damage is deferred to hitTargetAction, so it is applied when the bullet hits
                // rather than when it is fired.
                RangeBulletAction bulletAction = new RangeBulletAction(null);
                bulletAction.hitTargetAction = dealEffect;
                ProjectileBulletController bullet = atkCtr.obtainBullet(2);
                if (targetEnemy != null)
                {
                    atkCtr.fireBullet(bullet, targetEnemy, bulletAction);
                }
                else
                {
                    // With no target in range, the static overload fires with zero vectors at the
                    // character's height, and the same hit callback is still attached.
                    ProjectileBulletAttackController.fireBullet(bullet, getCharacter(), Vector3.zero,
                        Vector3.zero, getCharacter().transform.position.y, null, bulletAction);
                }
            }
        }

        protected override bool hasTarget()
        {
            // Requires both the MOVE state and a current enemy, so a character that is not moving
            // reports no target.
            return getCharacter().getCharacterState().isState(STATE.MOVE) &&
                   getCharacter().getAttackController().getCurrentEnemy() != null;
        }

        public override Rect getEffectRange()
        {
            var communityAreaPosition = getCharacter().transform.position;
            // Zero-size rectangle, so the effect range is only the character's own position.
            return new Rect(communityAreaPosition.x, communityAreaPosition.y, 0, 0);
        }

        protected override string getSkillAnimation()
        {
            return "skill3";
        }

        protected override float getSkillCooldown()
        {
            float cd = base.getSkillCooldown();
            A8Skill10_WellPrepared skill10 = getCharacter().getSkillController().getSkill<A8Skill10_WellPrepared>();
            // When the skill is present and enabled, its dealEffect takes the base cooldown and
            // returns the value that is used.
            if (skill10 != null && skill10.isEnable())
            {
                cd = skill10.dealEffect(cd);
            }

            return cd;
        }

        private GameCharacterController findTarget()
        {
            AttackController atkCtr = getCharacter().getAttackController();
            GameCharacterController enemy = atkCtr.getCurrentEnemy();
            AttackData weapon = atkCtr.getWidestRangeWeapon();

            // The current enemy takes priority over scanning the opponent army.
            if (checkTarget(enemy, atkCtr, weapon))
            {
                return enemy;
            }

            var opponentArmy = getCharacter().getOpponentArmy();

            int c = opponentArmy.Count;
            if (c > 0)
            {
                // Returns the first opponent in list order that is within range, and null when the
                // list is empty or none qualify.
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

        private bool checkTarget(GameCharacterController pTarget, AttackController pAtkCtr, AttackData pWeapon)
        {
            // A null target counts as not valid, so the range check is skipped for it.
            if (pTarget && pAtkCtr.isTargetInAttackRange(pWeapon, pTarget))
            {
                return true;
            }

            return false;
        }

        private void dealEffect(ProjectileBulletController pBullet, GameCharacterController target)
        {
            GameCharacterController character = getCharacter();
            // Re-checked at impact, because the target may no longer be targetable by the time the
            // bullet arrives.
            if (target && target.canBeTarget(character.getCharacterType()))
            {
                BigNumberAlpha dmg = LogicGeneral.calcPercentage(character.getMainDamage(),
                    GetAttributeValue(20));
                AttackInfo info = new AttackInfo()
                {
                    killer = character,
                    damage = dmg,
                    fromSkill = true,
                };

                // Skill effects run in order 07, 09, then 05, and all of them run before getHit
                // applies the damage.
                SkillController skills = character.getSkillController();
                A8Skill07_ArmShot skill7 = skills.getSkill<A8Skill07_ArmShot>();
                if (skill7 != null && skill7.isEnable())
                {
                    skill7.dealEffect(target);
                }

                A8Skill09_PurseShot skill8 = skills.getSkill<A8Skill09_PurseShot>();
                if (skill8 != null && skill8.isEnable())
                {
                    skill8.dealEffect(target);
                }

                A8Skill05_LegShot skill5 = skills.getSkill<A8Skill05_LegShot>();
                if (skill5 != null && skill5.isEnable())
                {
                    skill5.dealEffect(target);
                }

                target.getHit(info, false);
            }
        }
    }
}
