/*
 * An active skill that throws several potions, alternating between allies and enemies. Each
 * character on a side is hit at most once per cast. Allies get one buff and enemies one debuff,
 * each picked at random per cast. Every potion is a short falling bullet effect that applies its
 * buff or debuff on landing, or at once if no bullet can be obtained. The two lists track who has
 * already been hit during the current cast.
 */
using ralderix;
using System.Collections.Generic;
using UnityEngine;
using Logger = ralderix.Logger;

namespace BraleVex
{
    /// <summary>
    /// A pooled visual effect that drops onto a target from above and runs a callback when it
    /// lands.
    /// </summary>
    public class A3PotionBrewBullet : InGameFx
    {
        /// <summary>
        /// The landing callback may be null. The bullet deactivates itself after landing either
        /// way, so the caller must not reuse it.
        /// </summary>
        public  A3PotionBrewBullet  startFx(GameCharacterController pTarget, System.Action pHitTargetAction) {
            this.updateZOrder(pTarget.getCurrentZOrder() + 1);
            this.transform.localRotation = Quaternion.Euler(0, 0, -90);
            Vector3 thear = pTarget.transform.position;
            // It starts 7 to 9 units above the target's position, as drawn by MathUtils.random,
            // and is rotated to point down.
            this.transform.position = thear + new Vector3(0, MathUtils.random(7, 9), 0);
            // Over 0.15 seconds it moves to half the touch-rect height above the target's
            // position, so the hit happens at the body's middle and not at the feet.
            LeanTween.moveLocalY(this.gameObject, thear.y + pTarget.getTouchRect().height * 0.5f, 0.15f).setOnComplete(delegate {
                if (pHitTargetAction != null) {
                    pHitTargetAction();
                }
                deactivate();
            });
            return this;
        }
    }

    public class A3Skill03_PotionBrew : BaseSkillBehavior
    {
        /// <summary>
        /// Allies and enemies already hit in the current cast. Both lists are cleared at the start
        /// of each cast and only read during it.
        /// </summary>
        private List<GameCharacterController> mCastedHeroes;
        private List<GameCharacterController> mCastedEnemies;

        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName) {
            GameCharacterController CHR = this.getCharacter();
            AnimCfg conf = CHR.getAnimationController().getAnimConfig();
            if (pAnimationName == getSkillAnimation() && conf.isConfig(AnimCfg.ANIM_SKILL, pEventName)) {
                // ACTIVE_VALUE_2 is the number of potions. At zero or below, nothing is thrown.
                float countNb = this.GetAttributeValue(ATTRI_TAG.ACTIVE_VALUE_2);
                if (countNb > 0) {
                    // Both lists are created together the first time, so checking one of them is
                    // enough.
                    if (mCastedHeroes == null) {
                        mCastedHeroes = new List<GameCharacterController>();
                        mCastedEnemies = new List<GameCharacterController>();
                    }

                    mCastedHeroes.Clear();
                    mCastedEnemies.Clear();

                    // Side 0 means allies and side 1 means enemies. The starting side is a coin
                    // flip, and sides then alternate potion by potion.
                    int side = (MathUtils.randomBoolean() ? 0 : 1);
                    List<GameCharacterController> mySide = CHR.getMySideArmy();
                    List<GameCharacterController> oppSide = CHR.getOpponentArmy();
                    float effectDuration = this.GetAttributeValue(ATTRI_TAG.ACTIVE_DURATION, this.GetType(), typeof(A3Skill09_PotentMixture));
                    // The buff and debuff kinds are drawn once per cast, so every ally in one cast
                    // gets the same buff and every enemy the same debuff.
                    int rIndex = MathUtils.random(0, 5);
                    int dbIndex = MathUtils.random(0, 6);
                    // countNb is a float, so a value such as 2.5 throws 3 potions. For example,
                    // starting on allies with 3 potions, 2 allies and 1 enemy, the order is ally,
                    // enemy, ally.
                    for (int i = 0; i < countNb; i++) {

                        List<GameCharacterController> currentSide = side == 0 ? mySide : oppSide;
                        List<GameCharacterController> currentSideCasted = (side == 0 ? this.mCastedHeroes : this.mCastedEnemies);
                        // When the current side is empty or all of it has been hit, the potion
                        // goes to the other side.
                        if (currentSide.Count <= 0 || currentSideCasted.Count >= currentSide.Count) { //changed side
                            side = 1 - side;
                            currentSide = side == 0 ? mySide : oppSide;
                            currentSideCasted = (side == 0 ? this.mCastedHeroes : this.mCastedEnemies);
                        }

                        // When both sides are empty or fully hit, the remaining potions are not
                        // thrown.
                        if (currentSide.Count <= 0 || currentSideCasted.Count >= currentSide.Count) {
                            break;
                        }

                        //pick target;
                        GameCharacterController target = currentSide[0];
                        bool isDupSong = false;
                        for (int j = 0, size = currentSide.Count; j < size; j++) {
                            target = currentSide[j];
                            isDupSong = true;
                            //check dup
                            for (int c = 0, cSize = currentSideCasted.Count; c < cSize; c++) {
                                if (target == currentSideCasted[c]) {
                                    isDupSong = false;
                                    break;
                                }
                            }
                            if (isDupSong) {
                                break;
                            }
                        }

                        // Copies fixed per potion for the landing callback, which runs after the
                        // loop has moved on.
                        int finalSide = side;
                        GameCharacterController finalTarget = target;
                        float finalDuration = effectDuration;
                        int finalBuff = finalSide == 0 ? rIndex : dbIndex;
                        System.Action hitAction = delegate {
                            if (finalSide == 0) {
                                this.buff(finalTarget, finalDuration, finalBuff);
                                FxA3PotionBrewHitBuff hbSi = InGameFxManager.getInstance().obtainFx<FxA3PotionBrewHitBuff>();
                                if(hbSi !=null) {
                                    hbSi.startFx(target.getTouchRect().center, target.getCurrentZOrder());
                                }
                            } else {
                                this.debuff(finalTarget, finalDuration, finalBuff);
                                FxA3PotionBrewHitDeBuff hdbSi = InGameFxManager.getInstance().obtainFx<FxA3PotionBrewHitDeBuff>();
                                if (hdbSi != null) {
                                    hdbSi.startFx(target.getTouchRect().center, target.getCurrentZOrder());
                                }
                            }
                        };

                        // A bullet is taken from the effect pool. If the pool returns null, the
                        // buff or debuff is applied at once with no travel time.
                        A3PotionBrewBullet bullet = InGameFxManager.getInstance().obtainFx<A3PotionBrewBullet>();
                        if (bullet != null) {
                            bullet.startFx(target, hitAction);
                        } else { //direct buff;
                            hitAction();
                        }

                        // The target is recorded and the side flipped as soon as the potion is
                        // thrown, not when it lands, so later potions in the same cast skip this
                        // target.
                        currentSideCasted.Add(target);
                        side = 1 - side;
                    }
                }
            }
        }

        protected override bool hasTarget() {
            return this.getCharacter().getAttackController().getCurrentEnemy() != null && this.getCharacter().getCharacterState().isState(GameCharacterState.ATTACK);
        }

        public override Rect getEffectRange() {
            Vector3 pos = getCharacter().transform.position;
            return new Rect(pos.x, pos.y, 0, 0);
        }

        protected override string getSkillAnimation() {
            return "skill3";
        }


        /// <summary>
        /// Picks a buff by index, or at random when pSpecId is negative, and applies it for
        /// pDuration. Any index outside 0 to 5 applies nothing.
        /// </summary>
        private void buff(GameCharacterController pTarget, float pDuration, int pSpecId) {
            // For example, index 1 adds POTION_DAMAGE with value 5 through the shared addEffect at
            // the end of the method.
            int index = pSpecId >= 0 ? pSpecId : MathUtils.random(0, 5);
            int effId = 0;
            float effValue = 0;
            bool reqEffect = true;
            switch (index) {
                case 0: {
                        effId = EffectFactory.IDS.POTION_INCREASE_HP_SPEED_ATKSPEED;
                        effValue = 20;
                        break;
                    }
                case 1: {
                        effId = EffectFactory.IDS.POTION_DAMAGE;
                        effValue = 5;
                        break;
                    }
                case 2: {
                        effId = EffectFactory.IDS.MAGIC_SHIELD;
                        effValue = 5;
                        break;
                    }
                case 3: {
                        effId = EffectFactory.IDS.EXHAUSTED;
                        effValue = -20;
                        break;
                    }
                case 4: {
                        effId = EffectFactory.IDS.POTION_HEAL;
                        effValue = 1;
                        break;
                    }
                case 5: {
                        effId = EffectFactory.IDS.POTION_SHIELD;
                        effValue = 0;
                        reqEffect = false;
                        // The shield case adds its effect itself and clears reqEffect so the
                        // shared call below does not add it twice. The shield amount is five times
                        // the caster's main damage, stored in the EffectShieldQuantity if the
                        // effect has that type.
                        BigNumberAlpha shieldValue = this.getCharacter().getMainDamage() * 5;
                        EffectShieldQuantity shieldEffect = pTarget.addEffect(this, effId, pDuration, effValue) as EffectShieldQuantity;
                        if (shieldEffect != null) {
                            shieldEffect.addEffect(shieldValue);
                        }
                        break;
                    }
                default: {
                        reqEffect = false;
                        break;
                    }
            }
            // Every case except the shield and default cases leaves reqEffect true and is applied
            // here with the effect id and value it chose.
            if (reqEffect) {
                pTarget.addEffect(this, effId, pDuration, effValue);
            }
        }

        /// <summary>
        /// Picks a debuff by index, or at random when pSpecId is negative. Indices 2 and 6 add
        /// damage over time directly, some indices add a second effect, and anything outside 0 to 6
        /// applies nothing.
        /// </summary>
        private void debuff(GameCharacterController pTarget, float pDuration, int pSpecId) {
            int index = pSpecId >= 0 ? pSpecId : MathUtils.random(0, 6);
            int effId = 0;
            float effValue = 0;
            bool reqEffect = true;
            EffectHpQuantity dotEffect;
            switch (index) {
                case 0: {
                        effId = EffectFactory.IDS.POTION_DEC_ALL_ATTRIBUTES;
                        effValue = 25;
                        break;
                    }
                case 1: {
                        effId = EffectFactory.IDS.POTION_DAMAGE;
                        effValue = -5;
                        break;
                    }
                case 2: {
                        reqEffect = false;
                        effId = EffectFactory.IDS.POTION_POISION;
                        effValue = -1;
                        dotEffect = pTarget.addEffect(this, effId, pDuration, effValue) as EffectHpQuantity;
                        if (dotEffect != null) {
                            dotEffect.addEffect(this.getCharacter(), this.getCharacter().getMainDamage());
                        }
                        break;
                    }
                case 3: {
                        effId = EffectFactory.IDS.POTION_ADD_ARMOR;
                        effValue = 1;
                        break;
                    }
                case 4: {
                        effId = EffectFactory.IDS.EXHAUSTED;
                        effValue = 20;
                        // Index 4 adds two effects: HASTED at -20 here, and EXHAUSTED at 20
                        // through the shared call below.
                        pTarget.addEffect(this, EffectFactory.IDS.HASTED, pDuration, -effValue);
                        break;
                    }
                case 5: {
                        effId = EffectFactory.IDS.POTION_DAMAGE;
                        effValue = -10;
                        // Index 5 adds POTION_ADD_ARMOR at 1 here, and POTION_DAMAGE at -10
                        // through the shared call below.
                        pTarget.addEffect(this, EffectFactory.IDS.POTION_ADD_ARMOR, pDuration, 1);
                        break;
                    }
                case 6: {
                        // poison + damage decrease
                        reqEffect = false;
                        // Index 6 uses POISON rather than POTION_POISION, scaled by the caster's
                        // main damage, and also lowers POTION_DAMAGE by 3. Both are added
                        // directly, so reqEffect is false.
                        effId = EffectFactory.IDS.POISON;
                        effValue = -1;
                        dotEffect = pTarget.addEffect(this, effId, pDuration, effValue) as EffectHpQuantity;
                        if (dotEffect != null) {
                            dotEffect.addEffect(this.getCharacter(), this.getCharacter().getMainDamage());
                        }
                        pTarget.addEffect(this, EffectFactory.IDS.POTION_DAMAGE, pDuration, -3);
                        break;
                    }
                default: {
                        reqEffect = false;
                        break;
                    }
            }
            // Only indices 0, 1, 3, 4 and 5 reach this call. The others have already added what
            // they need, or chose nothing.
            if (reqEffect) {
                pTarget.addEffect(this, effId, pDuration, effValue);
            }
        }
    }
}
