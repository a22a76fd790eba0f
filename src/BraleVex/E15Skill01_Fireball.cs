/*
 * Active fireball skill, cast with the "skill1" animation. On the animation's trigger event, it
 * obtains a FxE15SkillBullet from the in-game effect manager and starts it with this skill; no
 * damage is dealt in this class. If the manager returns no effect, nothing is spawned.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class E15Skill01_Fireball : BaseSkillBehavior
    {
        private List<GameCharacterController> mTargetList;

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            AnimCfg animCfg = getCharacter().getAnimationController().getAnimConfig();

            if (pAnimationName == getSkillAnimation() && animCfg.isConfig(DATA_FIELD_TYPE.TRIGGER, pEventName))
            {
                var fireball = InGameFxManager.getInstance().obtainFx<FxE15SkillBullet>();
                if (fireball != null)
                {
                    fireball.startFx(this);
                }
            }
        }

        protected override bool hasTarget()
        {
            AttackController atkCtr = getCharacter().getAttackController();
            GameCharacterController target = atkCtr.getCurrentEnemy();
            // The range passed has x 0 and y equal to twice attribute 36, so with 3 it is (0, 6).
            float dist = GetAttributeValue(36) * 2;
            Vector2 ellipseRange = new Vector2(0, dist);

            // The cast is allowed only when the current enemy exists, can be targeted by this
            // character's type and is within that range.
            return target != null && target.canBeTarget(getCharacter().getCharacterType()) &&
                   atkCtr.isTargetInAttackRange(ellipseRange, target);
        }

        public override Rect getEffectRange()
        {
            var communityAreaPosition = getCharacter().transform.position;
            return new Rect(communityAreaPosition.x, communityAreaPosition.y, 0, 0);
        }

        protected override string getSkillAnimation()
        {
            return "skill1";
        }
    }
}
