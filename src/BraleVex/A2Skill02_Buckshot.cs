/*
 * An active cone-style shot that, on its skill event, deals the same damage to every targetable
 * enemy whose collision rect overlaps an ellipse-and-band area in front of the character. The
 * area's size comes from attributes read for this type together with A2Skill05_SpreadFire. The
 * skill is ready only when the current enemy is targetable and within the shot's length.
 */
using ralderix;
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    public class A2Skill02_Buckshot : BaseSkillBehavior
    {

        /// <summary>
        /// x is twice the ACTIVE_RANGE value and serves as the ellipse size. y is ACTIVE_WIDTH, the
        /// full height of the band that is later split into plus and minus half.
        /// </summary>
        private Vector2 getShootArea() {
            return new Vector2(this.GetAttributeValue(ATTRI_TAG.ACTIVE_RANGE, this.GetType(), typeof(A2Skill05_SpreadFire)) * 2, this.GetAttributeValue(ATTRI_TAG.ACTIVE_WIDTH, this.GetType(), typeof(A2Skill05_SpreadFire)));
        }

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName) {
            AnimCfg conf = getCharacter().getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && conf.isConfig(AnimCfg.ANIM_SKILL, pEventName)) {
                List<GameCharacterController> oppArmy = this.getCharacter().getOpponentArmy();
                int l = oppArmy.Count;
                if (oppArmy.Count > 0) {
                    // The damage is computed once from the main attack data and then scaled by
                    // ACTIVE_DAMAGE_PERCENT. Every enemy caught in the area takes the same value.
                    BigNumberAlpha dmgToOpp = getCharacter().getAttackController().calcReleaseDamage(this.getCharacter().getAttackController().getMainAttackData(), true).damage;
                    dmgToOpp = LogicGeneral.calcPercentage(dmgToOpp, this.GetAttributeValue(ATTRI_TAG.ACTIVE_DAMAGE_PERCENT));

                    Vector2 ltPos = getCharacter().transform.position;
                    Vector2 shootSize = getShootArea();
                    Vector2 elipseRange = LogicGeneral.getEllipseRange(shootSize.x);

                    GameCharacterController oppU;
                    float halfWidth = shootSize.y * 0.5f;
                    for (int i = 0; i < l; i++) {
                        oppU = oppArmy[i];

                        // Each enemy must be targetable by this character type and must intersect
                        // the ellipse inside the vertical band. The final argument selects the
                        // facing side, which is true when the character is not facing left.
                        if (oppU.canBeTarget(getCharacter().getCharacterType()) && MathUtils.intersectOrOverlapEllipseRectangle(ltPos, elipseRange.x, elipseRange.y, oppU.getCollisionRect(), -halfWidth, halfWidth, !getCharacter().isFaceToLeft())) {
                            AttackInfo info = new AttackInfo {
                                killer = getCharacter(),
                                damage = dmgToOpp,
                                fromSkill = true
                            };
                            oppU.getHit(info, false);
                        }
                    }
                }
            }
        }

        protected override bool hasTarget() {
            AttackController atkCtrl = getCharacter().getAttackController();
            GameCharacterController mainTarget = atkCtrl.getCurrentEnemy();
            float dist = this.getShootArea().x;
            // The doubled shoot length becomes the upper bound of the range vector passed to
            // isTargetInAttackRange, with 0 as the lower bound.
            Vector2 range = new Vector2(0, dist);
            return mainTarget != null && mainTarget.canBeTarget(getCharacter().getCharacterType()) && atkCtrl.isTargetInAttackRange(range, mainTarget);
        }

        public override Rect getEffectRange() {
            Vector3 pos = getCharacter().transform.position;
            return new Rect(pos.x, pos.y, 0, 0);
        }

        protected override string getSkillAnimation() {
            return "skill2";
        }
    }
}
