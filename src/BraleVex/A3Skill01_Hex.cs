/*
 * An active skill that, on its skill event, may turn one enemy into a pig. The target's model is
 * swapped for a pooled pig, it is marked HEXED for the skill duration, the Vulnerability skill is
 * applied if enabled, and a hit effect plays. Targets are searched from the end of the opposing
 * army. Readiness skips the check that the target can be transformed, but the cast applies it.
 */
using ralderix;

using UnityEngine;

namespace BraleVex
{
    public class A3Skill01_Hex : BaseSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName) {
            GameCharacterController CHR = this.getCharacter();
            AnimCfg conf = CHR.getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && conf.isConfig(AnimCfg.ANIM_SKILL, pEventName)) {
                GameCharacterController target = this.findTarget();
                // The roll uses ACTIVE_CHANCE out of 100, so even with a valid target the hex can
                // fail and nothing happens.
                if (target != null && MathUtils.randomChance(this.GetAttributeValue(ATTRI_TAG.ACTIVE_CHANCE), 100)) {
                    float duration = getSkillDuration();

                    // create hexing pig
                    GameCharacterInfo pigInfo = CHR.getGameManager().getPoolsManager().spawnDummyPig();
                    // The pig is parented under the target and its transform is reset, so it sits
                    // at the target's origin before the model swap.
                    pigInfo.transform.SetParent(target.transform);
                    UIHelper.resetTransform(pigInfo.transform);

                    // transformTo receives the target's own data, so the swap changes the visual
                    // model while keeping the target's stats object.
                    target.transformTo(pigInfo, target.getData());

                    target.addEffect(this, EffectFactory.IDS.HEXED, duration, 1);

                    //check level skill A3Skill07_Vulnerability
                    A3Skill07_Vulnerability vSkill = this.getCharacter().getSkillController().getSkill<A3Skill07_Vulnerability>();
                    // Vulnerability gets the same duration as the hex, so both effects run out
                    // together.
                    if (vSkill != null && vSkill.isEnable()) {
                        vSkill.dealEffect(target, duration);
                    }

                    FxA3HexHit si = InGameFxManager.getInstance().obtainFx<FxA3HexHit>();
                    if (si != null) {
                        si.startFx(target.transform.position, target.getCurrentZOrder() + 100);
                    }
                }
            }
        }

        protected override bool hasTarget() {
            // The transform check is skipped here, so an enemy that cannot take the pig form still
            // counts as a target. The cast then finds no target and does nothing.
            return findTarget(true) != null;
        }

        public override Rect getEffectRange() {
            Vector3 pos = getCharacter().transform.position;
            // Unlike most skills here, the rect has a size: the ellipse derived from the y
            // component of the skill range.
            Vector2 elips = LogicGeneral.getEllipseRange(getSkillRange().y);
            return new Rect(pos.x, pos.y, elips.x, elips.y);
        }

        protected override string getSkillAnimation() {
            return "skill1";
        }

        /// <summary>
        /// Scans the whole opposing army. The flag only relaxes the canTransformTo test.
        /// </summary>
        private GameCharacterController findTarget(bool pIgnoreTransformCheck = false) {
            return findTarget(this.getCharacter().getOpponentArmy(), pIgnoreTransformCheck);
        }

        private GameCharacterController findTarget(System.Collections.Generic.List<GameCharacterController> pTargetList, bool pIgnoreTransformCheck = false) {
            int l = pTargetList.Count;
            if (l > 0) {
                GameCharacterController CHR = this.getCharacter();
                AttackController attackCtr = CHR.getAttackController();
                AttackData curWDung = attackCtr.getMainAttackData();
                GameCharacterInfo dummyPigPrefab = CHR.getGameManager().getPoolsManager().getDummyPigPrefab();
                GameCharacterController target;
                // The scan runs from the last index down, so the enemy latest in the list that
                // qualifies is taken.
                for (int i = l - 1; i >= 0; i--) {
                    target = pTargetList[i];
                    // An enemy qualifies when its data id is not 99, it is targetable, it can take
                    // the pig prefab (unless the check is skipped), it is not an A1Rabbit, and it
                    // is within range of the main weapon.
                    if (target.getData().getId() != 99
                        && target.canBeTarget(CHR.getCharacterType())
                        && (pIgnoreTransformCheck || target.canTransformTo(dummyPigPrefab))
                        && !(target is A1Rabbit)
                        && attackCtr.isTargetInAttackRange(curWDung, target)) {
                        return target;
                    }
                }
            }
            return null;
        }
    }
}
