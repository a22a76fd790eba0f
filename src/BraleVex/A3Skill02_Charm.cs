/*
 * An active skill that charms one weak enemy: a non-boss in main-weapon range whose current HP is
 * below a percentage of the caster's damage. The charm lasts a duration read for this type
 * together with A3Skill04_EverlastingLove, with effects attached to it. PowerOfLove is then
 * applied if enabled. hasTarget and the cast use the same search, so readiness matches what the
 * cast will hit.
 */
using ralderix;

using UnityEngine;

namespace BraleVex
{
    public class A3Skill02_Charm : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName) {
            AnimCfg conf = getCharacter().getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && conf.isConfig(AnimCfg.ANIM_SKILL, pEventName)) {
                GameCharacterController target = this.findTarget();
                if (target != null) {
                    // The duration comes from ACTIVE_DURATION read for this skill and
                    // EverlastingLove, so that passive's level can change how long the charm
                    // lasts.
                    float duration = this.GetAttributeValue(ATTRI_TAG.ACTIVE_DURATION, this.GetType(), typeof(A3Skill04_EverlastingLove));
                    DurationEffect dEffect = target.addEffect(this, EffectFactory.IDS.CHARMED, duration, 1);
                    // addEffect can return null, and then neither the follow effect nor the hit
                    // effect plays. The PowerOfLove step below still runs.
                    if (dEffect != null) {
                        FxA3Charm cs = InGameFxManager.getInstance().obtainFx<FxA3Charm>();
                        if (cs != null) {
                            dEffect.setFx(cs.startFxAtTargetPosition(target, target.getCurrentZOrder(), -1, true, 1));
                        }
                        FxA3CharmHit si = InGameFxManager.getInstance().obtainFx<FxA3CharmHit>();
                        if (si != null) {
                            si.startFx(target.getTouchRect().center, target.getCurrentZOrder());
                        }
                    }

                    //check level skill A3Skill06_PowerOfLove;
                    A3Skill06_PowerOfLove lSkill = this.getCharacter().getSkillController().getSkill<A3Skill06_PowerOfLove>();
                    // PowerOfLove gets this skill's remaining active seconds, not the charm
                    // duration.
                    if (lSkill != null && lSkill.isEnable()) {
                        lSkill.dealEffect(target, this.getRemainActiveSeconds());
                    }
                }
            }
        }

        protected override bool hasTarget() {
            return this.findTarget() != null;
        }

        public override Rect getEffectRange() {
            Vector3 pos = getCharacter().transform.position;
            return new Rect(pos.x, pos.y, 0, 0);
        }

        protected override string getSkillAnimation() {
            return "skill2";
        }

        /// <summary>
        /// Returns the last qualifying enemy in army order, or null when the army is empty or none
        /// pass.
        /// </summary>
        private GameCharacterController findTarget() {
            System.Collections.Generic.List<GameCharacterController> oppArmy = this.getCharacter().getOpponentArmy();
            int l = oppArmy.Count;
            if (l > 0) {
                AttackController attackCtr = this.getCharacter().getAttackController();
                AttackData curWDung = attackCtr.getMainAttackData();
                // The HP threshold is ACTIVE_HP_PERCENT of getDamage(false, false), computed once
                // per search and compared with each candidate's current health.
                BigNumberAlpha compareDamage = LogicGeneral.calcPercentage(this.getCharacter().getDamage(false, false), this.GetAttributeValue(ATTRI_TAG.ACTIVE_HP_PERCENT));

                GameCharacterController target;
                // A candidate must have a data id other than 99, must not be a boss, must be
                // targetable and must be in main-weapon range before its HP is compared.
                for (int i = l - 1; i >= 0; i--) {
                    target = oppArmy[i];
                    if (target.getData().getId() != 99
                        && !target.getData().isBoss()
                        && target.canBeTarget(getCharacter().getCharacterType())
                        && attackCtr.isTargetInAttackRange(curWDung, target)) {
                        // The comparison is strict: an enemy whose HP exactly equals the threshold
                        // is not charmed.
                        if (target.getHealthController().getHp().CompareTo(compareDamage) < 0) {
                            return target;
                        }
                    }
                }
            }
            return null;
        }
    }
}
