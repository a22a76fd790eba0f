/*
 * An active skill that, on the animation's skill event, strikes one enemy for a percentage of that
 * enemy's own HP and plays a hit effect on it. It is ready only while the character is attacking
 * and has a current enemy. The victim is found by checking the current enemy first and then
 * scanning the opposing army, using the range of the widest-reaching weapon.
 */
using ralderix;
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    public class A2Skill01_Sniper : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName) {
            AnimCfg conf = getCharacter().getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && conf.isConfig(AnimCfg.ANIM_SKILL, pEventName)) {
                GameCharacterController target = findTarget();
                if (target != null) {
                    // The percentage depends on the target: bosses use ACTIVE_VALUE_3 and all
                    // others ACTIVE_VALUE_4. LogicGeneral.calcPercentage applies it to the
                    // target's HP from its data.
                    float percent = target.getData().isBoss() ? this.GetAttributeValue(ATTRI_TAG.ACTIVE_VALUE_3) : this.GetAttributeValue(ATTRI_TAG.ACTIVE_VALUE_4);
                    BigNumberAlpha pureDamage = LogicGeneral.calcPercentage(target.getData().getHp(), percent);
                    AttackInfo info = new AttackInfo {
                        killer = getCharacter(),
                        damage = pureDamage,
                        fromSkill = true
                    };
                    // The hit is marked fromSkill and passes false as the blocked flag to getHit.
                    target.getHit(info, false);
                    FxA2SniperHit si = InGameFxManager.getInstance().obtainFx<FxA2SniperHit>();
                    if (si != null) {
                        si.startFx(target.getTouchRect().center, target.getCurrentZOrder());
                    }
                }
            }
        }

        protected override bool hasTarget() {
            // Readiness is tied to the ordinary attack loop, not to findTarget. The skill can
            // therefore be ready even when no enemy lies within the widest weapon's range, and the
            // cast then does nothing.
            return getCharacter().getCharacterState().isState(GameCharacterState.ATTACK) && getCharacter().getAttackController().getCurrentEnemy() != null;
        }

        public override Rect getEffectRange() {
            Vector3 pos = getCharacter().transform.position;
            return new Rect(pos.x, pos.y, 0, 0);
        }

        protected override string getSkillAnimation() {
            return "skill1";
        }


        /// <summary>
        /// The current enemy wins if it is in range. Otherwise the first opponent in army order
        /// that is in range is taken, and null comes back when none qualify or the army is empty.
        /// </summary>
        private GameCharacterController findTarget() {
            AttackController atkCtr = this.getCharacter().getAttackController();
            GameCharacterController currEnemy = atkCtr.getCurrentEnemy();
            AttackData widestWeapon = atkCtr.getWidestRangeWeapon();
            if (checkTarget(currEnemy, atkCtr, widestWeapon)) {
                return currEnemy;
            }

            List<GameCharacterController> oppArmy = this.getCharacter().getOpponentArmy();
            int l = oppArmy.Count;
            if (l > 0) {
                GameCharacterController target;
                for (int i = 0; i < l; i++) {
                    target = oppArmy[i];
                    if (checkTarget(target, atkCtr, widestWeapon)) {
                        return target;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The target counts only if it is a live Unity object and is within the given weapon's
        /// attack range.
        /// </summary>
        private bool checkTarget(GameCharacterController pTarget, AttackController pAtkCtr, AttackData pWeapon) {
            if (pTarget) {
                if (pAtkCtr.isTargetInAttackRange(pWeapon, pTarget)) {
                    return true;
                }
            }
            return false;
        }
    }
}
