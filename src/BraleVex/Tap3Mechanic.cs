/*
 * Hold-and-release tap mode. A press records its point; releasing fires the special if energy is
 * full and rearms the normal-attack timer. While released and energy remains, it deals normal
 * attacks on random enemies at the attack-speed interval. Auto tap cycles a synthetic press held
 * for 4 s with 1.5 s gaps. The delay starts at 0, so the first auto update presses immediately.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class Tap3Mechanic : TapMechanic
    {
        private Tap3Controller mController;
        private float mReleaseSecondsElapsed;
        private float mAttackSpeed;
        private TapPoint mPointerDown;
        private float mAutoTapHoldSeconds;
        private float mAutoTapDelaySeconds;
        private bool mAutoTabHold;
        public Tap3Mechanic(Tap3Controller pController)
        {
            mController = pController;
        }

        protected override void onPointerDown(TapPoint pPointerPosition)
        {
            base.onPointerDown(pPointerPosition);
            mPointerDown = pPointerPosition;
        }

        protected override void onPointerUp()
        {
            base.onPointerUp();
            // The special is checked on release, not on press, and uses the recorded press point.
            if (isMaxEnergy())
            {
                dealSpecialAttack(mPointerDown);
                drainEnergy();
            }
            float attack_speed = GetAttributeValue(96);
            if (attack_speed > 0)
            {
                mAttackSpeed = 1 / attack_speed;
            }
            else
            {
                mAttackSpeed = float.MaxValue;
            }
            // Starting the timer at the interval makes the first update after release attack at
            // once. For example, attack speed 2 gives 0.5 s, so the attack comes immediately and
            // then every 0.5 s.
            mReleaseSecondsElapsed = mAttackSpeed;
        }

        protected override void onUpdate(float pSecondsElapsed)
        {
            base.onUpdate(pSecondsElapsed);
            // Normal attacks run only while the pointer is up and energy is above zero.
            if (!mIsDown && getCurrentEnergy() > 0)
            {
                mReleaseSecondsElapsed += pSecondsElapsed;
                if (mReleaseSecondsElapsed >= mAttackSpeed)
                {
                    mReleaseSecondsElapsed -= mAttackSpeed;
                    // This only checks that some enemy exists. dealNormalAttack then picks its own
                    // random enemy.
                    if (getRandomEnemy() != null)
                    {
                        // The zero position matters only for the miss effect that dealAttack plays
                        // when the target is invalid.
                        dealNormalAttack(new TapPoint() { id = 0, position = Vector2.zero });
                    }
                }
            }
        }

        protected override bool dealNormalAttack(TapPoint pPointerPosition)
        {
            return mController.dealAttack(getRandomEnemy(), pPointerPosition.position, false);
        }

        protected override bool dealSpecialAttack(TapPoint pPointerPosition)
        {
            bool ret = mController.dealAttack(getRandomEnemy(), pPointerPosition.position, true);
            if (ret) RGame.raiseEvent(new UseSpecialAttackEvent());
            return ret;
        }

        protected override void onAutoTapUpdated(float pSecondsElapsed)
        {
            base.onAutoTapUpdated(pSecondsElapsed);
            // A delay of zero or more is the waiting phase. -1 marks that the synthetic press has
            // been made.
            if (mAutoTapDelaySeconds >= 0)
            {
                mAutoTapDelaySeconds -= pSecondsElapsed;
                if (mAutoTapDelaySeconds <= 0)
                {
                    mAutoTapDelaySeconds = -1;
                    TapPoint tap = new TapPoint() { id = 0, position = Vector2.zero };
                    mAutoTapPoints.Add(tap);
                    handlePointerDown();
                    mAutoTabHold = true;
                }
            }
            else
            {
                if (mAutoTabHold)
                {
                    mAutoTapHoldSeconds += pSecondsElapsed;
                    // After 4 s of holding, the press is released and the next one is delayed by
                    // 1.5 s.
                    if (mAutoTapHoldSeconds >= 4)
                    {
                        mAutoTapHoldSeconds = 0;
                        mAutoTapDelaySeconds = 1.5f;
                        mAutoTapPoints.Clear();
                        mAutoTabHold = false;
                        handlePointerUp();
                    }
                }
            }
        }
    }
}
