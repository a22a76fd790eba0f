/*
 * Holds shared gameplay modifiers in one lazily created instance, read and written through getters
 * and setters. Every setter returns the instance so calls chain, and reset relies on that to
 * restore most values in one statement. Game speed is the only value the setters check, and
 * getGameTimeDelta uses it to scale the per-frame time step.
 */
using UnityEngine;

namespace BraleVex
{
    public class GameProperties
    {
        private bool mAutoTap;
        private float mBonusDamage;
        /// <summary>
        /// Created on the first getInstance call, after which all callers share it.
        /// </summary>
        private static GameProperties mInstance;
        private float mBoostGoldDrop;
        private bool mShield;
        private float mGameSpeed = 1;
        private int mPickUpGoldBuff = 100;
        private float mTimerBoost = 1;
        private float mUltimateSkillTimeBoost = 1;
        private float mAutoTapRatio = 1;

        public static GameProperties getInstance()
        {
            if (mInstance == null)
            {
                mInstance = new GameProperties();
            }

            return mInstance;
        }

        /// <summary>
        /// Returns the instance so further setters can be chained.
        /// </summary>
        public GameProperties setGameSpeed(float pGameSpeed)
        {
            mGameSpeed = pGameSpeed;
            // Zero or negative speeds fall back to 1, so 0 and -2 both become 1, and scaled deltas
            // never stop or run backwards.
            if (mGameSpeed <= 0)
            {
                mGameSpeed = 1;
            }            
            return this;
        }

        public float getGameSpeed()
        {
            return mGameSpeed;
        }

        public float getGameTimeDelta() {
            // Frame time scaled by game speed: at speed 2 and a 0.016 s frame, this returns 0.032.
            return (getGameSpeed() * Time.deltaTime);
        }

        public GameProperties setAutoTap(bool pAutoTap)
        {
            mAutoTap = pAutoTap;
            return this;
        }

        public bool isAutoTap()
        {
            return mAutoTap;
        }

        public GameProperties setAutoTapRatio(float pRatio)
        {
            mAutoTapRatio = pRatio;
            return this;
        }

        public float getAutoTapRatio()
        {
            return mAutoTapRatio;
        }

        public GameProperties setBonusDamage(float pBonusDamage)
        {
            mBonusDamage = pBonusDamage;
            return this;
        }

        public GameProperties setBoostGoldDrop(float pvalue)
        {
            mBoostGoldDrop = pvalue;
            return this;
        }

        public float getBonusDamage()
        {
            return mBonusDamage;
        }

        public float getBoostGoldDrop()
        {
            return mBoostGoldDrop;
        }

        public int getPickUpGoldBuff()
        {
            return mPickUpGoldBuff;
        }

        public GameProperties setPickUpGoldBuff(int pValue)
        {
            mPickUpGoldBuff = pValue;
            return this;
        }

        public GameProperties setShield(bool pShield)
        {
            mShield = pShield;
            return this;
        }

        public bool isShield()
        {
            return mShield;
        }

        public GameProperties setTimerBoost(float pBoost)
        {
            mTimerBoost = pBoost;
            return this;
        }

        public float getTimerBoost()
        {
            return mTimerBoost;
        }

        public GameProperties setUltimateSkillTimeBoost(float pBoost)
        {
            mUltimateSkillTimeBoost = pBoost;
            return this;
        }

        public float getUltimateSkillTimeBoost()
        {
            return mUltimateSkillTimeBoost;
        }

        public void reset() {
            // Chains every setter except setAutoTapRatio, which keeps its last value. Bonus
            // damage, gold drop and pickup gold buff end at 1 here, while a fresh instance starts
            // them at 0, 0 and 100.
            this.setGameSpeed(1).setAutoTap(false).setShield(false).setBonusDamage(1).setBoostGoldDrop(1).setTimerBoost(1).setPickUpGoldBuff(1).setUltimateSkillTimeBoost(1);
        }
    }
}
