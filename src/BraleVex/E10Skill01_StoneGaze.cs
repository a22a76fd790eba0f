/*
 * Active stone-gaze skill, cast with the "skill1" animation. hasTarget allows the cast when the
 * current enemy can be targeted and is inside the attribute 51 ellipse centred 6 units in front of
 * the character. On the trigger event, it copies the whole opponent army into a reused list, or
 * uses the opponent tower when the army is empty. checkTarget then hits every candidate
 * overlapping that same ellipse with attribute 53 percent of main damage plus a stun.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// Ánh mắt hóa đá
    /// </summary>
    public class E10Skill01_StoneGaze : BaseSkillBehavior
    {
        private const float SKILL_DAMAGE_CENTER_X = 6f;
        /// <summary>
        /// Reused between casts; it is refilled on each trigger event and read by checkTarget.
        /// </summary>
        private List<GameCharacterController> mTargetList;

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            AnimCfg animCfg = getCharacter().getAnimationController().getAnimConfig();

            if (pAnimationName == getSkillAnimation() && animCfg.isConfig(DATA_FIELD_TYPE.TRIGGER, pEventName))
            {
                var opponentArmy = getCharacter().getOpponentArmy();
                int c = opponentArmy.Count;
                if (mTargetList == null)
                {
                    mTargetList = new List<GameCharacterController>();
                }

                // Cleared before refilling so no candidate from an earlier cast remains.
                mTargetList.Clear();
                for (int i = 0; i < c; ++i)
                {
                    mTargetList.Add(opponentArmy[i]);
                }

                // With no opponents, the tower becomes the only candidate and must pass the same
                // targeting and overlap checks as any unit.
                if (mTargetList.Count <= 0)
                {
                    mTargetList.Add(getCharacter().getOpponentTower());
                }

                checkTarget();
            }
        }

        protected override bool hasTarget()
        {
            GameCharacterController target = getCharacter().getAttackController().getCurrentEnemy();
            Vector2 ellipseRange = LogicGeneral.getEllipseRange(GetAttributeValue(51));
            GameCharacterController c = getCharacter();

            // Checks the same ellipse and centre that checkTarget later uses to choose who is hit.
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

        private void checkTarget()
        {
            int c = mTargetList.Count;
            if (c > 0)
            {
                GameCharacterController character = getCharacter();
                Vector3 targetCenter = character.transform.position + (character.isFaceToLeft()
                    ? new Vector3(-SKILL_DAMAGE_CENTER_X, 0, 0)
                    : new Vector3(SKILL_DAMAGE_CENTER_X, 0, 0));

                Vector2 ellipseRange = LogicGeneral.getEllipseRange(GetAttributeValue(51));

                // Attribute 52 is split evenly around zero: with 4, the range runs from -2 to 2.
                float damageRange = GetAttributeValue(52) * 0.5f;
                float minDamageRange = -damageRange;
                float maxDamageRange = damageRange;

                // Stun value, duration and damage are read once per cast and shared by every enemy
                // hit.
                float stunValue = GetAttributeValue(169);
                float stunDuration = getSkillDuration();
                BigNumberAlpha dmg = LogicGeneral.calcPercentage(getCharacter().getMainDamage(),
                    GetAttributeValue(53));
                
                for (int i = 0; i < c; ++i)
                {
                    GameCharacterController enemy = mTargetList[i];

                    // The overlap test gets the ellipse radii, the collision rect, the min and max
                    // range, and a flag that is true when facing right.
                    if (enemy != null && enemy.canBeTarget(getCharacter().getCharacterType()) &&
                        MathUtils.intersectOrOverlapEllipseRectangle(targetCenter,
                            ellipseRange.x,
                            ellipseRange.y,
                            enemy.getCollisionRect(), minDamageRange, maxDamageRange, !getCharacter().isFaceToLeft())
                    )
                    {
                        // Each enemy gets its own AttackInfo with the stun value and stun duration
                        // attached.
                        AttackInfo info = new AttackInfo()
                        {
                            killer = getCharacter(),
                            damage = dmg,
                            fromSkill = true,
                        }.AddAttribuleValue(AttackInfo.ATTR.STUN, stunValue)
                            .AddAttribuleValue(AttackInfo.ATTR.STUN_DURATION, stunDuration);

                        enemy.getHit(info, false);
                    }
                }
            }
        }
    }
}
