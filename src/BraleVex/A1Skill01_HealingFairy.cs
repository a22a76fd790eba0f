/*
 * Heals the most injured allies when this skill's animation reaches its cast event. The handler
 * orders the caster's side by HP percentage and picks a number of targets that grows with an
 * enabled A1Skill10_FairyBond. Each target gets an instant heal and a timed heal-over-time effect
 * with its fx. The follow-up effects of A1Skill09_FairyTrick and A1Skill06_FairyBlessing are added
 * when those skills are enabled. hasTarget lets auto-activation fire while any ally has lost HP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class A1Skill01_HealingFairy : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController character = getCharacter();
            AnimCfg                 animCfg   = character.getAnimationController().getAnimConfig();

            // Only the event configured under id 8 of the caster's animation config, during this
            // skill's own animation, does anything; every other animation event is ignored.
            if (pAnimationName == getSkillAnimation() && animCfg.isConfig(8, pEventName))
            {
                List<GameCharacterController> myArmy = getCharacter().getMySideArmy();

                int totalCharacter = myArmy.Count;
                if (totalCharacter > 0)
                {
                    // Orders allies by HP percentage, lowest first, so the loop below reaches the
                    // most hurt allies first.
                    myArmy.Sort((GameCharacterController a1, GameCharacterController a2) =>
                    {
                        return (int) (a1.getHealthController().getHpPercentage() - a2.getHealthController().getHpPercentage());
                    });

                    float duration = getSkillDuration();
                    // The target count is one plus attribute 41 summed over an enabled
                    // A1Skill10_FairyBond, truncated to int. A bond value of 2 gives three
                    // targets; with no enabled bond skill the count is one.
                    int   total    = (int) (1 + GetAttributeValue(41, typeof(A1Skill10_FairyBond)));
                    for (int i = 0; i < total; i++)
                    {
                        // When the count exceeds the army size, the extra iterations get null and
                        // do nothing.
                        GameCharacterController target = i < totalCharacter ? myArmy[i] : null;
                        if (target != null)
                        {
                            // Every heal and shield amount below is a percentage of the caster's
                            // main damage, not of the target's health.
                            BigNumberAlpha healthMax = getCharacter().getMainDamage();

                            float healPercent = GetAttributeValue(29);
                            if (healPercent > 0)
                            {
                                //instant heal
                                target.getHealthController().healQuantity(LogicGeneral.calcPercentage(healthMax, healPercent));
                            }

                            // A zero or negative duration still allows the instant heal above, but
                            // skips the heal-over-time and both follow-up skills.
                            if (duration <= 0)
                            {
                                continue;
                            }

                            float hps = GetAttributeValue(31);
                            if (hps > 0)
                            {
                                //stack heal
                                EffectHpQuantity quaEff = target.addEffect(this, 5, duration, 1) as EffectHpQuantity;
                                if (quaEff != null)
                                {
                                    quaEff.addEffect(getCharacter(), LogicGeneral.calcPercentage(healthMax, hps));
                                }

                                // The fx is requested only when the effect was created, so quaEff
                                // is non-null wherever fx is used.
                                FxA1Fairy fx = quaEff != null ? InGameFxManager.getInstance().obtainFx<FxA1Fairy>() : null;
                                if (fx != null)
                                {
                                    quaEff.setFx(fx.startFx(character, target));
                                }
                            }

                            // Both follow-ups get the same target and duration; FairyBlessing also
                            // gets the caster's main damage as its shield base.
                            A1Skill09_FairyTrick skill = getCharacter().getSkillController().getSkill<A1Skill09_FairyTrick>();
                            if (skill != null && skill.isEnable())
                            {
                                skill.dealEffect(target, duration);
                            }

                            A1Skill06_FairyBlessing skill1 = getCharacter().getSkillController().getSkill<A1Skill06_FairyBlessing>();
                            if (skill1 != null && skill1.isEnable())
                            {
                                skill1.dealEffect(target, duration, healthMax);
                            }
                        }
                    }
                }
            }
        }

        protected override bool hasTarget()
        {
            List<GameCharacterController> myArmy = getCharacter().getMySideArmy();
            int                           c      = myArmy.Count;

            if (c > 0)
            {
                for (int i = 0; i < c; i++)
                {
                    GameCharacterController rc = myArmy[i];
                    // Any ally with lost HP makes the skill ready, whatever state that ally is in.
                    if (rc.getHealthController().isLostHp())
                    {
                        return true;
                    }
                }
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
            return "skill1";
        }
    }
}
