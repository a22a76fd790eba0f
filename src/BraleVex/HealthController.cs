/*
 * Tracks a character's current and maximum hit points as BigNumberAlpha values and mirrors them
 * onto an HpProgress bar. setHp is the common path: it clamps the value, recomputes the
 * percentage, decides whether the bar blinks (at or below one tenth of max) and hides the bar once
 * hit points reach zero. onManagedUpdate toggles the bar every 0.2 s while blinking. Damage,
 * healing and max-hp changes all end in setHp or in the zeroing branch of subtractHp. init must
 * run first, because showing heal text uses the stored character.
 */
using UnityEngine;
using ralderix;
namespace BraleVex
{
    public class HealthController : MonoBehaviour
    {
        private const float BLINK_INTERVAL_SECONDS = 0.2f;
        private const float BLINK_THRESHOLD = 0.1f;
        public HpProgress hpProgress;
        private BigNumberAlpha mHp;
        private BigNumberAlpha mMaxHp;
        private bool mOutOfHp;
        private bool mBlink;
        private bool mLostHp;
        /// <summary>
        /// Range 0 to 100.
        /// </summary>
        private float mHpPercentage;
        private float mBlinkSecondsElapsed;
        private GameCharacterController mCharacter;
        public BigNumberAlpha getHp()
        {
            return mHp;
        }
        public BigNumberAlpha getMaxHp()
        {
            return mMaxHp;
        }

        public void setHp(BigNumberAlpha pHp)
        {
            // Values at or above max snap to max and count as not damaged.
            if (pHp.CompareTo(getMaxHp()) >= 0)
            {
                mHp = getMaxHp();
                mHpPercentage = 100f;
                mLostHp = false;
            }
            else
            {
                if (pHp.CompareTo(0f) < 0)
                {
                    // Negative input is replaced by a fresh default value before it is stored.
                    pHp = new BigNumberAlpha();
                }
                mHp = (pHp);
               // e.g. max 200 and hp 50 give 100 * 0.25 = 25.
               mHpPercentage = 100 * (float)(mHp / (mMaxHp)).readableValue;
                mLostHp = true;
            }
            if (hpProgress)
            {
                hpProgress.setPercentage(mHpPercentage);
            }
            // With max 1000, hp 100 blinks and hp 101 does not.
            bool blink = (getHp().CompareTo(getMaxHp() / 10f) <= 0);
            if (mBlink != blink)
            {
                mBlink = blink;
                // The blink timer restarts only when the blink state flips, so repeated hits while
                // already low keep the same rhythm.
                mBlinkSecondsElapsed = 0;
            }
            mOutOfHp = getHp().CompareTo(0f) <= 0;
            if (mOutOfHp)
            {
                mBlink = false;
                setProgressVisible(false);
            }
            else if(!mBlink)
            {
                setProgressVisible(true);
            }
            if (!mBlink)
            {
                hpProgress.setProgressVisible(true);
            }

        }

        private void setProgressVisible(bool pVisible)
        {
            UIHelper.setVisible(hpProgress, pVisible);
        }
        public bool isOutOfHp()
        {
            return mOutOfHp;
        }
        public float getHpPercentage()
        {
            return mHpPercentage;
        }
        public bool isLostHp()
        {
            return mLostHp;
        }
        public void onManagedUpdate(float pSecondsElapsed)
        {
            if (mBlink && hpProgress)
            {
                mBlinkSecondsElapsed += pSecondsElapsed;
                if (mBlinkSecondsElapsed >= BLINK_INTERVAL_SECONDS)
                {
                    // Subtracting the interval instead of zeroing it keeps the leftover time, so
                    // the 0.2 s rhythm does not drift.
                    mBlinkSecondsElapsed -= BLINK_INTERVAL_SECONDS;
                    //it opened
                    bool opened = !hpProgress.isProgressVisible();
                    hpProgress.setProgressVisible(opened);
                }
            }
        }

        /** @return <code>true</code> if the damage is big enough to cause knock back effect */
        public bool subtractHp(BigNumberAlpha pDamage)
        {
            // Damage equal to or above current hp zeroes everything here instead of going through
            // setHp.
            if (getHp().CompareTo(pDamage) <= 0)
            {
                mHp = new BigNumberAlpha();
                mOutOfHp = true;
                mBlink = false;
                mHpPercentage = 0;
                setProgressVisible(false);
            }
            else if (pDamage.CompareTo(BigNumberAlpha.Zero) > 0)
            {
                setHp(getHp() - (pDamage));
                // Knockback when the damage is at least 5% of max hp, e.g. max 1000 and damage 50
                // give 5000 >= 5000.
                if ((pDamage * 100f).CompareTo(getMaxHp() * 5f) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
        public void addHpPercentage(BigNumberAlpha pPercentage)
        {
            // The percentage is turned into an absolute amount of max hp before it is added with
            // the floating text.
            BigNumberAlpha quantity = LogicGeneral.calcPercentage(getMaxHp(), pPercentage);
            addHpQuantity(quantity);
        }

        public void addHpQuantity(BigNumberAlpha pQuantity)
        {
            addHp(pQuantity, true);
        }

        private void addHp(BigNumberAlpha pHp, bool pShowEffect = true)
        {
            setHp(getHp() + (pHp));
            if (pShowEffect)
            {
                mCharacter.showHpText(pHp, mCharacter.calcDmgTextPosition());
            }
        }

        public void healQuantity(BigNumberAlpha pQuantity)
        {
            addHpQuantity(pQuantity);
            if (mCharacter.getCharacterType() == GameCharacterType.TYPE_PLAYER)
            {
                RGame.raiseEvent(new CharacterHealEvent());
            }
        }
        public void healPercentage(BigNumberAlpha pPercentage)
        {
            addHpPercentage(pPercentage);
            if (mCharacter.getCharacterType() == GameCharacterType.TYPE_PLAYER)
            {
                RGame.raiseEvent(new CharacterHealEvent());
            }
        }

        /// <summary>
        /// With pAddToCurrent and an existing max, current hp grows by the rise in max and no text
        /// is shown, e.g. max 100 to 150 with hp 40 gives 90. Otherwise hp is filled to the new
        /// max.
        /// </summary>
        public void resetData(BigNumberAlpha pMaxHp, bool pAddToCurrent)
        {
            if (pAddToCurrent && mMaxHp != null)
            {
                //calc diff
                var hp = pMaxHp - mMaxHp;
                // Max is updated before adding, because setHp clamps against the new max.
                mMaxHp = (pMaxHp);
                addHp(hp, false);
            }
            else
            {
                mMaxHp = pMaxHp;
                setHp(pMaxHp);
            }
        }
        /// <summary>
        /// Runs setHp again with the same value to redraw the bar and re-evaluate blinking.
        /// </summary>
        public void refresh()
        {
            setHp(mHp);
        }

        public HealthController init(GameCharacterController pCharacter)
        {
            mCharacter = pCharacter;
            // The bar is added to the character's GameObject, not to this component's.
            hpProgress = mCharacter.gameObject.AddComponent<HpProgress>();   
            return this;
        }

        public void updateHpProgressColor(GameCharacterType pCharType)
        {
            if (hpProgress)
            {
                // One color for player characters and another for every other type.
                hpProgress.setHpProgressColor(pCharType == GameCharacterType.TYPE_PLAYER ? Utils.hexToColor("00ff00") : Utils.hexToColor("ed4032"));
            }
        }
    }
}
