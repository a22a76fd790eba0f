using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// A timed effect on a character: its id (EffectType, EffectFactory.IDS ...), the source that cast it, its
    /// power (the value DurationEffectManager.getEffectValue sums by id) and the seconds it lasts (below 0: until
    /// removed). A stun or a sleep blocks the character for its seconds; a hex turns the character back when it ends.
    /// </summary>
    public class DurationEffect
    {
        /// <summary>
        /// Blocks the character in restart, the same way EffectType.STUN does.
        /// </summary>
        private const int SLEEP = 26;

        protected GameCharacterController mTarget;
        protected object mSource;
        private int mId;
        private float mPower;
        private float mSecondsRemain;
        private bool mPermanent;
        private bool mStopped;
        private InGameFx mFx;

        public int getId()
        {
            return mId;
        }

        public float getEffectValue()
        {
            return mPower;
        }

        /// <summary>
        /// The fx shown while the effect lasts; it ends with the effect.
        /// </summary>
        public void setFx(InGameFx pFx)
        {
            // Replacing the fx deactivates the old one. Setting the same fx again keeps it
            // running.
            if (mFx != null && mFx != pFx)
            {
                mFx.deactivate();
            }
            mFx = pFx;
        }

        public void stopEffect()
        {
            // Runs once only, so a later remove or reset does not deactivate or transform twice.
            if (!mStopped)
            {
                mStopped = true;
                setFx(null);
                // The character turns back only if its current info differs from its default.
                if (mId == EffectFactory.IDS.HEXED && mTarget.getGameCharacterInfo() != mTarget.getDefaultCharacterInfo())
                {
                    mTarget.transformAgain();
                }
            }
        }

        internal bool isActive()
        {
            return !mStopped;
        }

        internal bool isCastBy(object pSource, int pId)
        {
            return mSource == pSource && mId == pId;
        }

        internal void start(GameCharacterController pTarget, object pSource, int pId, float pDuration, float pPower)
        {
            mTarget = pTarget;
            mSource = pSource;
            mId = pId;
            // Zeroed first, so a new stun or sleep blocks for its whole duration.
            mSecondsRemain = 0;
            restart(pDuration, pPower);
        }

        /// <summary>
        /// Cast again by the same source: the new power and duration.
        /// </summary>
        internal void restart(float pDuration, float pPower)
        {
            // Only the extra seconds are blocked. Example: with 1 s left, a new 3 s stun blocks 2
            // s more, and a recast of 0.5 s blocks nothing.
            if ((mId == EffectType.STUN || mId == SLEEP) && pDuration > mSecondsRemain)
            {
                mTarget.onBlocked(pDuration - mSecondsRemain);
            }
            mPower = pPower;
            // A negative duration means it lasts until removed. A zero duration ends on the first
            // update, after onUpdate(0).
            mPermanent = pDuration < 0;
            mSecondsRemain = pDuration;
        }

        /// <returns><c>false</c> once the effect is over.</returns>
        internal bool onManagedUpdate(float pSecondsElapsed)
        {
            if (mStopped)
            {
                return false;
            }
            float lSeconds = pSecondsElapsed;
            if (!mPermanent)
            {
                // The last tick is clipped to what was left. Example: 0.3 s left and a 0.5 s tick
                // gives onUpdate(0.3), with -0.2 remaining.
                lSeconds = Mathf.Min(pSecondsElapsed, mSecondsRemain);
                mSecondsRemain -= pSecondsElapsed;
            }
            onUpdate(lSeconds);
            // onUpdate may stop the effect, so mStopped is read again here.
            return !mStopped && (mPermanent || mSecondsRemain > 0);
        }

        protected virtual void onUpdate(float pSeconds)
        {
        }
    }
}
