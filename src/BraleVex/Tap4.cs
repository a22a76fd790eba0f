/*
 * A tap mechanic that moves between two phases driven by the shared energy meter. While charging,
 * presses only add energy through the base class. Once energy reaches the maximum it switches to
 * spending, where each press calls dealAttack on a random enemy with 10, and every tenth press
 * uses 100 and raises a special attack event. When energy falls to zero it returns to charging and
 * resets the press counter.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{

    class Tap4 : TapCommon
    {
        private const int STATE_INCREASE = 0;
        private const int STATE_REDUCE = 1;
        /// <summary>
        /// Starts at STATE_INCREASE (0), the default value of an int field.
        /// </summary>
        private int mCurrentState;
        private int mSpecialAttackInterval = 10;
        /// <summary>
        /// Presses counted during the spending phase. It is reset when a special fires or energy
        /// runs out.
        /// </summary>
        private int mAttackDeal;

        protected override void onUpdate(float pSecondsElapsed)
        {
            base.onUpdate(pSecondsElapsed);
            if (mCurrentState == STATE_INCREASE)
            {
                if (isMaxEnergy())
                {
                    mCurrentState = STATE_REDUCE;
                }
            }
            else
            {
                if (isOutOfEnergy())
                {
                    mAttackDeal = 0;
                    mCurrentState = STATE_INCREASE;
                }
            }
        }

        protected override void onPointerDown(TapPoint pPointerPosition)
        {
            base.onPointerDown(pPointerPosition);
            if (mCurrentState == STATE_REDUCE)
            {
                bool specialAttack = false;
                // With an interval of 10, presses 1 to 9 give normal attacks. The 10th gives a
                // special and sets the count back to 0.
                mAttackDeal++;
                if (mAttackDeal >= mSpecialAttackInterval)
                {
                    mAttackDeal = 0;
                    specialAttack = true;
                }
                if (specialAttack)
                {
                    dealSpecialAttack(pPointerPosition);
                }
                else
                {
                    dealNormalAttack(pPointerPosition);
                }
            }
        }

        protected override bool dealNormalAttack(TapPoint pPointerPosition)
        {
            dealAttack(getRandomEnemy(), new BigNumberAlpha(10));
            return true;
        }

        protected override bool dealSpecialAttack(TapPoint pPointerPosition)
        {
            dealAttack(getRandomEnemy(), new BigNumberAlpha(100));
            RGame.raiseEvent(new UseSpecialAttackEvent());
            return true;
        }

    }

}
