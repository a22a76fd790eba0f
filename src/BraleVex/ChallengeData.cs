/*
 * Abstract base for claimable challenges. It keeps a finished flag as child data id 0 and declares
 * the claim, progress, text and listener members that achievements and milestones implement;
 * subclasses set mFinished themselves when claiming.
 */
using ralderix;

namespace BraleVex
{
    public abstract class ChallengeData : DataGroup
    {
        protected BoolData mFinished;
        public bool finished { get { return mFinished.getValue(); } }

        public ChallengeData(int pId) : base(pId)
        {
            mFinished = addData(new BoolData(0));
        }

        public abstract bool CanClaim();
        public abstract RewardInfo Claim(int pAlternativeId = -1);
        public abstract string GetName();
        public abstract string GetDescription();
        public abstract float GetCurrentProgress();
        public abstract string GetCurrentProgressText();
        public abstract int GetRewardAmount();

        public abstract void AddProgressChangeEvent(System.Action pEvent);
        public abstract void RemoveProgressChangeEvent(System.Action pEvent);
    }
}
