/*
 * On the skill animation's trigger event, gathers every opponent of the character, or the opponent
 * tower when there are none. It hits those that pass canBeTarget and whose collision rectangle
 * meets an ellipse around the character. The ellipse comes from attribute 36, and the damage is
 * calcPercentage of the main damage with attribute 20; both are read again at each trigger.
 * hasTarget uses the same ellipse to decide whether the current enemy is in range.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// The spinning ogre's spin: hits every opponent around it.
    /// </summary>
    public class E5Skill01_Teetotum : BaseSkillBehavior
    {
        private List<GameCharacterController> mTargetList;

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
            AnimCfg animCfg = getCharacter().getAnimationController().getAnimConfig();

            // Events of other animations, and events of this one not configured as a trigger, are
            // ignored.
            if (pAnimationName == getSkillAnimation() && animCfg.isConfig(DATA_FIELD_TYPE.TRIGGER, pEventName))
            {
                var opponentArmy = getCharacter().getOpponentArmy();
                int c = opponentArmy.Count;
                // The list is made once and reused; clearing it each trigger keeps targets from
                // carrying over.
                if (mTargetList == null)
                {
                    mTargetList = new List<GameCharacterController>();
                }

                mTargetList.Clear();
                for (int i = 0; i < c; ++i)
                {
                    mTargetList.Add(opponentArmy[i]);
                }

                // With no opponents the tower is the only candidate, and it must still pass the
                // ellipse check in checkTarget.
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
            Vector2 ellipseRange = LogicGeneral.getEllipseRange(GetAttributeValue(36));

            return target != null && target.canBeTarget(getCharacter().getCharacterType()) &&
                   AttackController.isTargetInAttackRange(getCharacter().transform.position, ellipseRange, target, true, false);
        }

        protected override string getSkillAnimation()
        {
            return "skill1";
        }

        private void checkTarget()
        {
            GameCharacterController character = getCharacter();
            Vector3 center = character.transform.position;
            Vector2 ellipseRange = LogicGeneral.getEllipseRange(GetAttributeValue(36));
            // Damage is computed once before the loop, so every target hit in this trigger takes
            // the same amount.
            BigNumberAlpha dmg = LogicGeneral.calcPercentage(character.getMainDamage(), GetAttributeValue(20));

            for (int i = 0; i < mTargetList.Count; ++i)
            {
                GameCharacterController enemy = mTargetList[i];

                if (enemy != null && enemy.canBeTarget(character.getCharacterType()) &&
                    MathUtils.intersectOrOverlapEllipseRectangle(center, ellipseRange.x, ellipseRange.y, enemy.getCollisionRect()))
                {
                    // Each hit gets its own AttackInfo, marked as from a skill, with the character
                    // as killer.
                    AttackInfo info = new AttackInfo()
                    {
                        killer = character,
                        damage = dmg,
                        fromSkill = true,
                    };

                    enemy.getHit(info, false);
                }
            }
        }
    }
}
