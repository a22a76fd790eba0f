/*
 * Tries to stun enemies when this skill's cast event fires. The area comes from an enabled
 * A1Skill05_DustSpreading. With a positive area, every targetable enemy overlapping an ellipse
 * around the caster rolls for the stun; otherwise only the caster's current enemy does. dealEffect
 * performs the roll, adds the stun, chains A1Skill07_FaerieFire and shows the dust fx for the
 * first hit. hasTarget checks only the current enemy, against the stun area or, without one, the
 * main attack's maximum range.
 */
using System.Collections.Generic;
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class A1Skill03_FairyDust : BaseSkillBehavior
    {
        /// <summary>
        /// Zero when A1Skill05_DustSpreading is absent or disabled, which selects the single-target
        /// branch and the attack-range fallback in hasTarget.
        /// </summary>
        private float getStunArea()
        {
            return GetAttributeValue(36, typeof(A1Skill05_DustSpreading));
        }

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            // Stun chance and stun duration are the same for every target of one cast.
            float stunChance = GetAttributeValue(35);
            float stunDur    = getSkillDuration();
            AnimCfg animCfg  = getCharacter().getAnimationController().getAnimConfig();

            if (pAnimationName == getSkillAnimation() && animCfg.isConfig(8, pEventName))
            {
                float stunArea = getStunArea();

                bool firstTarget = false;

                if (stunArea > 0)
                {
                    // -----------------------------ELLIPSE ATTACKER: Check all enemies and attack all of them in Ellipse range
                    List<GameCharacterController> allEnemies = getCharacter().getOpponentArmy();
                    int                           totalEnemy = allEnemies.Count;
                    if (allEnemies.Count > 0)
                    {
                        Vector3 attackerPos      = getCharacter().transform.position;
                        // Turns the area value into the x and y extents that the ellipse test
                        // below takes.
                        Vector2 ellipePercentage = LogicGeneral.getEllipseRange(stunArea); //local

                        for (int i = 0; i < totalEnemy; i++)
                        {
                            GameCharacterController target = allEnemies[i];
                            if(target.canBeTarget(getCharacter().getCharacterType()) == false) continue;
                            // Tests each enemy's collision rect against the ellipse over the full
                            // 0 to 360 degree span, with the caster's facing passed as the last
                            // argument.
                            if (MathUtils.intersectOrOverlapEllipseRectangle(attackerPos, ellipePercentage.x, ellipePercentage.y, target.getCollisionRect(), 0, 360,
                                                                             !getCharacter().isFaceToLeft()))
                            {
                                // firstTarget flips after the first enemy in range, so only that
                                // enemy's call may show the fx, and only if its own stun roll
                                // succeeds.
                                dealEffect(target, stunChance, stunDur, !firstTarget);
                                firstTarget = true;
                            }
                        }
                    }
                }
                else
                {
                    // ------------------------SINGLE ATTACKER: Attack one of current enemies
                    GameCharacterController target = getCharacter().getAttackController().getCurrentEnemy();
                    if (target != null && target.canBeTarget(getCharacter().getCharacterType()))
                    {
                        dealEffect(target, stunChance, stunDur, !firstTarget);
                        firstTarget = true;
                    }
                }
            }
        }

        protected override bool hasTarget()
        {
            AttackController          attackController = getCharacter().getAttackController();
            GameCharacterController target           = attackController.getCurrentEnemy();
            float                      stunArea         = getStunArea();
            if (stunArea <= 0)
            {
                // Without a stun area, the range check falls back to the main attack's maximum
                // range, matching the single-target cast.
                stunArea = attackController.getMainAttackData().getMaxAttackRange();
            }

            Vector2 attackMinMaxRange = new Vector2(0, stunArea);

            // Only the current enemy is tested even in area mode, so other enemies inside the
            // ellipse do not make the skill ready.
            if (target != null && target.canBeTarget(getCharacter().getCharacterType()) && attackController.isTargetInAttackRange(attackMinMaxRange, target))
            {
                return true;
            }

            return false;
        }

        public override Rect getEffectRange()
        {
            Vector3 casterPos = getCharacter().transform.position;
            return new Rect(casterPos.x, casterPos.y, 0, 0);
        }

        protected override string getSkillAnimation()
        {
            return "skill3";
        }

        void dealEffect(GameCharacterController pTarget, float pStunChance, float pStunDuration, bool pShowFx)
        {
            // Each target rolls on its own; a failed roll adds no stun, no FaerieFire effect and
            // no fx.
            if (ralderix.MathUtils.randomChance(pStunChance))
            {
                //debuff stun
                pTarget.addEffect(this, 26, pStunDuration, 1);

                A1Skill07_FaerieFire skill = getCharacter().getSkillController().getSkill<A1Skill07_FaerieFire>();
                if (skill != null && skill.isEnable())
                {
                    // The FaerieFire effect is given the stun's duration.
                    skill.dealEffect(pTarget, pStunDuration);
                }

                if (pShowFx)
                {
                    FxA1FairyDust fx = InGameFxManager.getInstance().obtainFx<FxA1FairyDust>();
                    if (fx != null)
                        fx.startFxAtTargetPosition(pTarget, pTarget.getCurrentZOrder() + 1000, 3.1f, false);
                }
            }
        }
    }
}
