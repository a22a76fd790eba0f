/*
 * An aimed shot split across two moments. When the skill activates, a target is picked and an
 * aiming effect is shown on it for the cast time. On the later skill event, that same stored
 * target takes a percentage of main damage, and the aiming effect is then cleared.
 * A2Skill06_HeadShot, when enabled, adds bleed to the hit. Both fields carry state from activation
 * to the cast event.
 */
using ralderix;
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    public class A2Skill03_AnimedShot : BaseSkillBehavior
    {
        /// <summary>
        /// The aiming effect started in onSkillActived. It is held so that the cast event, or the
        /// next activation, can deactivate it.
        /// </summary>
        private FxA2AnimedShot mFxA2AnimedShot;
        /// <summary>
        /// The target locked at activation. It is not looked up again at the cast event, only
        /// checked for still being targetable.
        /// </summary>
        private GameCharacterController mTarget;

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName) {
            GameCharacterController CHR = this.getCharacter();
            AnimCfg conf = CHR.getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && conf.isConfig(AnimCfg.ANIM_SKILL, pEventName)) {
                // If the locked target is gone or no longer targetable, no damage is dealt and the
                // aiming effect stays up until the next activation clears it.
                if (this.mTarget && this.mTarget.canBeTarget(CHR.getCharacterType())) {
                    BigNumberAlpha atkDmg = LogicGeneral.calcPercentage(this.getCharacter().getMainDamage(), this.GetAttributeValue(ATTRI_TAG.ACTIVE_VALUE_1));
                    AttackInfo atkInfo = new AttackInfo
                    {
                        killer = this.getCharacter(),
                        damage = atkDmg,
                        fromSkill = true
                    };

                    //check level skill A2Skill06_HeadShot;
                    A2Skill06_HeadShot hSkill = this.getCharacter().getSkillController().getSkill<A2Skill06_HeadShot>();
                    // HeadShot writes its active bleed percent and duration into atkInfo by
                    // reference, so this must run before getHit for the bleed to travel with the
                    // hit.
                    if (hSkill != null && hSkill.isEnable()) {
                        hSkill.dealEffect(ref atkInfo);
                    }

                    this.mTarget.getHit(atkInfo, false);

                    // The effect is dropped only after the hit lands, so the aim marker stays up
                    // for the whole cast.
                    if (this.mFxA2AnimedShot) {
                        this.mFxA2AnimedShot.deactivate();
                        this.mFxA2AnimedShot = null;
                    }
                }
            }
        }

        protected override bool hasTarget() {
            return getCharacter().getCharacterState().isState(GameCharacterState.ATTACK) && getCharacter().getAttackController().getCurrentEnemy() != null;
        }

        public override Rect getEffectRange() {
            Vector3 pos = getCharacter().transform.position;
            return new Rect(pos.x, pos.y, 0, 0);
        }

        protected override string getSkillAnimation() {
            return "skill3";
        }

        /// <summary>
        /// The base activation runs first because its return value is the cast time, which then
        /// sets how long the aiming effect lasts.
        /// </summary>
        protected override float onSkillActived() {
            float castTime = base.onSkillActived();
            // Any marker left over from an earlier cast whose target had become invalid is removed
            // before a new one is started.
            if (this.mFxA2AnimedShot) {
                mFxA2AnimedShot.deactivate();
                mFxA2AnimedShot = null;
            }

            // The same search as the sniper skill: the current enemy first, then the first
            // opponent in army order that is within range of the widest weapon.
            mTarget = findTarget();
            if (mTarget) {
                mFxA2AnimedShot = InGameFxManager.getInstance().obtainFx<FxA2AnimedShot>();
                if (mFxA2AnimedShot != null) {
                    // The effect follows the target for castTime. The true flag and the 10 are
                    // passed through to the FX class as they stand.
                    mFxA2AnimedShot.startFxAtTargetPosition(this.mTarget, this.mTarget.getCurrentZOrder(), castTime, true, 10);
                }
            }
            return castTime;
        }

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
