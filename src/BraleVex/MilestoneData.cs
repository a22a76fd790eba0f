/*
 * Represents one milestone. Progress is the highest stage reached divided by the milestone's
 * stage. Claiming marks it finished, notifies listeners, raises the next visible milestone's
 * listeners and collects a reward. preVisible is resolved in postLoad through the challenge group
 * and decides whether the progress text is shown.
 */
using Utilities.Common;
using ralderix;

namespace BraleVex
{
    public class MilestoneData : ChallengeData, System.IComparable<MilestoneData>
    {
        public MilestoneDefinition baseData { get; private set; }
        public System.Action onProgressChanged;
        public MilestoneData preVisible;

        GameData mGameData { get { return GameData.getInstance(); } }
        public MilestoneData(int pId, MilestoneDefinition pBaseData) : base(pId)
        {
            baseData = pBaseData;
        }

        public override void postLoad()
        {
            base.postLoad();

            preVisible = mGameData.challengeGroup.GetPreviousVisibleMilestone(getId());
        }

        /// <summary>
        /// Orders by definition stage; ChallengeGroup's sort uses this.
        /// </summary>
        public int CompareTo(MilestoneData other)
        {
            return baseData.CompareTo(other.baseData);
        }

        public override string GetDescription()
        {
            return "";
        }
        /// <summary>
        /// Example: highest stage 30 for a stage-40 milestone gives 0.75, and the value goes above
        /// 1 once the stage is passed.
        /// </summary>
        public override float GetCurrentProgress()
        {
            if (finished) { return 1; }
            return mGameData.gamePlayGroup.HighestStage * 1f / baseData.stage;
        }

        public override string GetCurrentProgressText()
        {
            if (!ShouldDisplay()) { return ""; }
            // Integer arithmetic truncates: stage 29 of 40 shows 72%.
            return (mGameData.gamePlayGroup.HighestStage * 100 / baseData.stage).ToString() + "%";
        }

        /// <summary>
        /// Text is shown once this milestone is finished, when there is no earlier visible
        /// milestone, when that earlier milestone is finished, or for stages of 1 or less.
        /// </summary>
        public bool ShouldDisplay()
        {
            return finished || preVisible == null || preVisible.finished || 1 >= baseData.stage;
        }

        public override RewardInfo Claim(int alternativeId = -1)
        {
            if (finished) { return null; }
            mFinished.setValue(true);
            onProgressChanged.Raise();
            // The next visible milestone's ShouldDisplay depends on this one being finished, so
            // its listeners are raised too.
            MilestoneData next = mGameData.challengeGroup.GetNextVisibleMilestone(getId());
            if (next != null)
            {
                next.RaiseEventManually();
            }

            RewardInfo info = new RewardInfo(baseData.rewardType, baseData.rewardId, baseData.rewardAmount, baseData.rewardRarity);
            // A unit string adds a big-number amount alongside the plain one.
            if (!string.IsNullOrEmpty(baseData.unitBigNumber))
            {
                info.bigAmount = new BigNumberAlpha(baseData.rewardAmount, baseData.unitBigNumber);
            }

            if (alternativeId >= 0)
            {
                info.SetId(alternativeId);
            }

            // Milestones up to stage 45 log a pass event, plus a first-day event when the check-in
            // group reports the first day.
            if (baseData.stage <= 45)
            {
                if(GameData.getInstance().checkinGroup.IsFirstDay())
                {
                    FirebaseManager.LogEvent($"first_day_pass_milestone_{baseData.stage}");
                }
                FirebaseManager.LogEvent($"pass_milestone_{baseData.stage}");
            }
            return LogicGeneral.CollectReward(info);
        }

        public void RaiseEventManually()
        {
            onProgressChanged.Raise();
        }

        public override bool CanClaim()
        {
            if (finished) { return false; }
            return GetCurrentProgress() >= 1;
        }
        public override int GetRewardAmount()
        {
            return baseData.rewardAmount;
        }

        public override string GetName() { return baseData.stage.ToString(); }

        public override void AddProgressChangeEvent(System.Action pEvent)
        {
            onProgressChanged += pEvent;
        }

        public override void RemoveProgressChangeEvent(System.Action pEvent)
        {
            onProgressChanged -= pEvent;
        }
    }
}
