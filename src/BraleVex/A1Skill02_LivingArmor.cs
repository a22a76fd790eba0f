/*
 * Buffs the single most injured ally when this skill's cast event fires. It adds timed effects
 * with strengths from attributes 9 and 10 and plays the armor fx on that ally. When
 * A1Skill04_Thorns is enabled, it passes the same target and duration to that skill, with the
 * caster's main damage as the reflect base. Auto-activation requires an ally that has lost HP and
 * is idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class A1Skill02_LivingArmor : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController character = getCharacter();
            AnimCfg                 animCfg   = character.getAnimationController().getAnimConfig();

            if (pAnimationName == getSkillAnimation() && animCfg.isConfig(8, pEventName))
            {
                List<GameCharacterController> myArmy = getCharacter().getMySideArmy();

                int totalCharacter = myArmy.Count;
                if (totalCharacter > 0)
                {
                    // Lowest HP percentage first; with total fixed at 1, only that first ally is
                    // buffed.
                    myArmy.Sort((GameCharacterController a1, GameCharacterController a2) =>
                    {
                        return (int) (a1.getHealthController().getHpPercentage() - a2.getHealthController().getHpPercentage());
                    });

                    float duration = getSkillDuration();
                    int   total    = 1;
                    float defend   = GetAttributeValue(9);
                    float holy     = GetAttributeValue(10);


                    // Looked up once before the loop; getSkill returns null when no Thorns skill
                    // is equipped, and the enable check below covers a disabled one.
                    A1Skill04_Thorns skill = getCharacter().getSkillController().getSkill<A1Skill04_Thorns>();

                    for (int i = 0; i < total; i++)
                    {
                        GameCharacterController target = i < totalCharacter ? myArmy[i] : null;
                        if (target != null)
                        {
                            //defend up
                            target.addEffect(this, 15, duration, defend);

                            FxA1LivingArmor fxLiving = InGameFxManager.getInstance().obtainFx<FxA1LivingArmor>();
                            if (fxLiving != null)
                            {
                                // Placed at a z-order ten above the target's current one, so the
                                // fx is layered over that target.
                                fxLiving.startFx(target.transform.position, target.getCurrentZOrder() + 10, 1.4f);
                            }

                            //holy up
                            target.addEffect(this, 16, duration, holy);

                            if (skill != null && skill.isEnable())
                            {
                                skill.dealEffect(target, duration, character.getMainDamage());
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
                    // Readiness needs an injured ally in S_IDLE, but the cast itself buffs the
                    // lowest-HP ally whatever its state.
                    if (rc.getHealthController().isLostHp() && rc.getCharacterState().isState(CharacterStateTactics.StateID.S_IDLE))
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
            return "skill2";
        }
    }
}
