/*
 * Active arrow-rain skill. On the trigger event of the "skill1" animation, it drops 15 arrows
 * around a point 5 units in front of the character, and all of them carry the same damage info of
 * attribute 20 percent of main damage. hasTarget allows the cast only when the current enemy can
 * be targeted and lies inside the attribute 36 ellipse centred on that same point. The cast check
 * and the landing area therefore share one centre.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class A8Skill01_RainArrow : BaseSkillBehavior
    {
        private const float SKILL_DAMAGE_CENTER_X = 5f;
        private List<GameCharacterController> mTargetList;

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            GameCharacterController character = getCharacter();
            AnimCfg animCfg = character.getAnimationController().getAnimConfig();

            if (pAnimationName == getSkillAnimation() && animCfg.isConfig(DATA_FIELD_TYPE.TRIGGER, pEventName))
            {
                GameCharacterController c = getCharacter();
                ProjectileBulletAttackController atkCtr = c.getAttackController() as ProjectileBulletAttackController;
                if (atkCtr != null)
                {
                    BigNumberAlpha dmg = LogicGeneral.calcPercentage(getCharacter().getMainDamage(),
                        GetAttributeValue(20));
                    // One RangeBulletDamage instance is passed to all 15 bullets.
                    RangeBulletDamage bulletAction = new RangeBulletDamage(new AttackInfo()
                    {
                        killer = character,
                        damage = dmg,
                        fromSkill = true,
                    });
                    float rainHitRadius = GetAttributeValue(36);
                    Vector3 pos = c.transform.position;
                    int k = c.isFaceToLeft() ? -1 : 1;
                    // Example: at x 10 facing left, k is -1 and the centre is at x 5.
                    float x = pos.x + SKILL_DAMAGE_CENTER_X * k;

                    int randomOrgAngle = MathUtils.random(0, 360);

                    float targetX = 0;
                    float targetY = 0;
                    // The first arrow lands on the full radius of attribute 36. Each later arrow
                    // uses a random radius from 1 to that value and a randomly advanced angle,
                    // which scatters the landings.
                    float rainHitDuration = rainHitRadius;
                    int maxRainCount = 15;
                    for (int i = 0; i < maxRainCount; ++i)
                    {
                        targetX = x + rainHitDuration * MathUtils.cosDeg(randomOrgAngle);
                        // The y offset is halved, which flattens the circle into an ellipse twice
                        // as wide as it is tall. With radius 4, an arrow at 90 degrees lands 2
                        // above the character's y, and one at 0 degrees lands 4 to the right of
                        // the centre.
                        targetY = pos.y + rainHitDuration * MathUtils.sinDeg(randomOrgAngle) *
                            0.5f;

                        // Each arrow starts straight above its landing x at pos.y + 8 + i, so each
                        // later arrow starts one unit higher than the one before.
                        ProjectileBulletAttackController.fireBullet(atkCtr.obtainBullet(0), c,
                            new Vector3(targetX, pos.y + 8 + i, pos.z),
                            new Vector3(targetX, targetY, pos.z), Vector2.zero,
                            targetY, null, bulletAction, true, false, -1, 40, 60);

                        randomOrgAngle += MathUtils.random(0, 360);
                        rainHitDuration = MathUtils.random(1, rainHitRadius);
                    }
                }
            }
        }

        protected override bool hasTarget()
        {
            GameCharacterController target = getCharacter().getAttackController().getCurrentEnemy();
            Vector2 ellipseRange = LogicGeneral.getEllipseRange(GetAttributeValue(36));
            GameCharacterController c = getCharacter();

            return target != null && target.canBeTarget(getCharacter().getCharacterType()) &&
                   AttackController.isTargetInAttackRange(
                       c.transform.position + (c.isFaceToLeft()
                           ? new Vector3(-SKILL_DAMAGE_CENTER_X, 0, 0)
                           : new Vector3(SKILL_DAMAGE_CENTER_X, 0, 0)),
                       ellipseRange, target,
                       true, false);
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
