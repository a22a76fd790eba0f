/*
 * Tracks a daily check-in calendar. Reward definitions are loaded from JSON, sorted by circle and
 * then day, and become claimable child data, while a repeating day timer starts each new day.
 * Circle 0 covers the first seven counted days, and every later day uses circle 1, whose claims
 * are cleared when the chain breaks or its rewards run out. Each new day raises a
 * StartNewDayEvent, which groups such as CasinoGroup listen to. StartDailyCheckinRoutine does
 * nothing until the unlocked flag is set by UnlockFeature or by loaded data.
 */
using UnityEngine;
using ralderix;
using System;
using System.Collections.Generic;

namespace BraleVex
{
    [Serializable]
    public class CheckinRewardDefinition : RewardDefinition, IComparable<CheckinRewardDefinition> {
        public int id;
        public int day; //Data for UI
        public int circle; //Data for UI
        public int descriptionId;

        /// <summary>
        /// Orders by circle and then day; InitCheckinRewardsData relies on this to keep each
        /// circle's rewards in day order.
        /// </summary>
        public int CompareTo(CheckinRewardDefinition pOther) {
            if (circle > pOther.circle)
                return 1;
            if (circle < pOther.circle)
                return -1;
            return day.CompareTo(pOther.day);
        }
    }

    public class CheckinRewardData : DataGroup, IComparable<CheckinRewardData> {
        public CheckinRewardDefinition baseData{ get; private set; }
        private BoolData mClaimed;
        public bool claimed { get { return mClaimed.getValue(); } }

        public CheckinRewardData(int pId, CheckinRewardDefinition fromData) : base(pId) {
            baseData = fromData;
            mClaimed = addData(new BoolData(0));
        }

        /// <summary>
        /// Returns null on a second claim. Otherwise the claim is marked before the reward is
        /// granted through LogicGeneral.CollectReward.
        /// </summary>
        public RewardInfo Claim() {
            if (claimed) return null;
            mClaimed.setValue(true);
            RewardInfo reward = new RewardInfo(baseData.rewardType, baseData.rewardId, baseData.rewardAmount, baseData.rewardRarity, 0f);
            return LogicGeneral.CollectReward(reward);
        }

        public void ResetClaim() {
            mClaimed.setValue(false);
        }

        public int CompareTo(CheckinRewardData pOther) {
            return baseData.CompareTo(pOther.baseData);
        }
    }

    public class CheckinGroup : DataGroup {
        private const string FILE_PATH = "Data/CheckinRewards";
		
		private const int SECONDS_DAY = 24 * 3600;

        /// <summary>
        /// With DevSetting.CheatTime on, the day length is read from and written to PlayerPrefs and
        /// defaults to 24 hours. Otherwise reads always give 86400 and writes are ignored.
        /// </summary>
        public static int secondsOfDay {
            get {
                if (DevSetting.CheatTime)
                    return PlayerPrefs.GetInt("seconds_day", SECONDS_DAY);
                return SECONDS_DAY;
            }
            set {
                if (DevSetting.CheatTime) {
                    PlayerPrefs.SetInt("seconds_day", value);
                    PlayerPrefs.Save();
                }
            }
        }

        private DataGroup mCheckinRewardsGroup;
        private BoolData mClaimedRewardToday;
        public bool ClaimedRewardToday { get { return mClaimedRewardToday.getValue(); } }

        private IntegerData mDailyCheckinCount;
        public int DailyCheckinCount { get { return mDailyCheckinCount.getValue(); } }
        private TimerTask mDailyTimerTask;
        public TimerTask dailyTimerTask { get { return mDailyTimerTask; } }

        private BoolData mUnlocked;
        public bool Unlocked { get { return mUnlocked.getValue(); } }

        private IntegerData mPreviousRewardId;
        public int PreviousRewardId { get { return mPreviousRewardId.getValue(); } }
        /// <summary>
        /// Child ids 0, 1, 3, 4, 5 and 6 tell the stored values apart; the previous reward id
        /// starts at -1.
        /// </summary>
        public CheckinGroup(int pId) : base(pId) {
            mCheckinRewardsGroup = addData(new DataGroup(0));
            mClaimedRewardToday = addData(new BoolData(1, false));
            mDailyCheckinCount = addData(new IntegerData(3, 0));
            mDailyTimerTask = addData(new TimerTask(4, RGame.getInstance().getTimerTaskManager(), false));
            mUnlocked = addData(new BoolData(5, false));
            mPreviousRewardId = addData(new IntegerData(6, -1));
            InitCheckinRewardsData();
        }

        /// <summary>
        /// Clears the claim on every reward in both circles and calls resetData on the day counter.
        /// </summary>
        public void ResetCheckinReward() {
            foreach (FunData reward in mCheckinRewardsGroup.getChildDatas()) {
                ((CheckinRewardData)reward).ResetClaim();
            }
            mDailyCheckinCount.resetData();
        }

        /// <summary>
        /// A pCheckinCircle of -1 selects the current circle; returns null when nothing matches.
        /// </summary>
        public CheckinRewardData GetCheckinRewardData(int day, int pCheckinCircle = -1) {
            if (pCheckinCircle == -1) pCheckinCircle = GetCheckinCircle();
            foreach (CheckinRewardData reward in mCheckinRewardsGroup.getChildDatas()) {
                if (reward.baseData.circle == pCheckinCircle && reward.baseData.day == day) {
                    return reward;
                }
            }
            return null;
        }

        public List<CheckinRewardData> GetCheckinRewards(int pCheckinCircle = -1) {
            if (pCheckinCircle == -1) pCheckinCircle = GetCheckinCircle();
            List<CheckinRewardData> rewards = new List<CheckinRewardData>();
            foreach (CheckinRewardData reward in mCheckinRewardsGroup.getChildDatas()) {
                if (reward.baseData.circle == pCheckinCircle) {
                    rewards.Add(reward);
                }
            }
            return rewards;
        }

        /// <summary>
        /// Before today's claim this is the earliest unclaimed reward of the current circle; after
        /// it, the last claimed one.
        /// </summary>
        public CheckinRewardData GetTodayCheckinRewardData() {
            if (!ClaimedRewardToday) return GetNextCheckinReward();
            return GetLastestClaimedCheckinReward();
        }

        /// <summary>
        /// On a repeat call on the same day the chosen reward is already claimed, so Claim returns
        /// null while the flag and previous id are set again.
        /// </summary>
        public RewardInfo ClaimTodayReward() {
            CheckinRewardData reward = GetTodayCheckinRewardData();
            if (reward != null) {
                mClaimedRewardToday.setValue(true);
                mPreviousRewardId.setValue(reward.getId());
                return reward.Claim();
            }
            return null;
        }

        /// <summary>
        /// Saves straight away so the new countdown is stored.
        /// </summary>
        public void SetDailyTimerDuration(long value) {
            mDailyTimerTask.start(value);
            mDailyTimerTask.save();
        }

        public long GetRemainSecondsOfDay() {
            return mDailyTimerTask.getRemainSeconds();
        }

        /// <summary>
        /// This function must be called after starting a new day
        /// It reseted the lastest checkin reward data (claimed)
        /// </summary>
        internal void ResetToday() {
            // Needs at least one claimed reward in the current circle, since the lookup returns
            // null otherwise.
            GetLastestClaimedCheckinReward().ResetClaim();
            mClaimedRewardToday.setValue(false);
        }

        /// <summary>
        /// Starts a first day only when no timer is running, so a countdown restored from saved
        /// data carries on. The finish listener is attached on every call.
        /// </summary>
        public void StartDailyCheckinRoutine() {
			if (!Unlocked) return;
			if (!mDailyTimerTask.isRunning()) {
				mDailyTimerTask.start(secondsOfDay);
				StartNewDay(false);
			}
			mDailyTimerTask.setTaskFinishListener((task, remainSeconds) => {
				// The overrun is carried into the next day. Integer division makes missedDays the
				// count of whole days overrun. With 86400-second days, a remainSeconds of -100
				// gives 86300 seconds and no missed day. A value of -90000 gives -3600, one missed
				// day, and a recomputed 86400 - (90000 - 86400) = 82800.
				long newDuration = secondsOfDay + remainSeconds;
				int missedDays = Mathf.CeilToInt(Math.Abs(remainSeconds) / secondsOfDay);
				if (newDuration < 0) {
					newDuration = secondsOfDay - (Math.Abs(remainSeconds) - secondsOfDay * missedDays);
				}
				mDailyTimerTask.start(newDuration);
				// Any whole missed day breaks the chain.
				StartNewDay(missedDays > 0);
			});
		}

        public void UnlockFeature() {
            mUnlocked.setValue(true);
            StartDailyCheckinRoutine();
        }

        /// <summary>
        /// True before any day is counted and on the first counted day.
        /// </summary>
        public bool IsFirstDay() {
            return mDailyCheckinCount.getValue() == 0 || mDailyCheckinCount.getValue() == 1;
        }

        private void InitCheckinRewardsData() {
            List<CheckinRewardDefinition> rewardDefinitions = JsonHelper.getJsonList<CheckinRewardDefinition>(ParserUtils.getTextContent(FILE_PATH));
            rewardDefinitions.Sort();
            for (int i = 0; i < rewardDefinitions.Count; i++) {
                CheckinRewardData reward = new CheckinRewardData(rewardDefinitions[i].id, rewardDefinitions[i]);
                mCheckinRewardsGroup.addData(reward);
            }
        }

        /// <summary>
        /// Counts 0 to 7 use circle 0, and every later count uses circle 1.
        /// </summary>
        public int GetCheckinCircle() {
            if (mDailyCheckinCount.getValue() <= 7) return 0;
            return 1;
        }

        /// <summary>
        /// The reset test uses the count before it increases. At a count of 8 with every circle-1
        /// reward claimed, circle 1 is cleared and the count becomes 9. A broken chain at a count
        /// of 5 resets nothing. The event carries the new count and whether the chain broke.
        /// </summary>
        private void StartNewDay(bool pBreakChain) {
            if ((pBreakChain || GetNextCheckinReward() == null) && DailyCheckinCount > 7) {
                ResetCheckinCircle(1);
            }
            mDailyCheckinCount.addValue(1);
            mClaimedRewardToday.setValue(false);
            RGame.raiseEvent(new StartNewDayEvent(DailyCheckinCount, pBreakChain));
        }

        /// <summary>
        /// Rewards are kept in day order, so this is the earliest unclaimed day; returns null when
        /// the whole circle is claimed.
        /// </summary>
        private CheckinRewardData GetNextCheckinReward() {
            List<CheckinRewardData> rewards = GetCheckinRewards(GetCheckinCircle());
            for (int i = 0; i < rewards.Count; i++) {
                if (!rewards[i].claimed) {
                    return rewards[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the last claimed entry in day order and fetches it from the group with
        /// getDataByIndex using its id. Returns null when nothing in the current circle is claimed.
        /// </summary>
        private CheckinRewardData GetLastestClaimedCheckinReward() {
            int id = -1;
            List<CheckinRewardData> rewards = GetCheckinRewards();
            for (int i = 0; i < rewards.Count; i++) {
                if (rewards[i].claimed) {
                    id = rewards[i].getId();
                }
            }
            if (id == -1) return null;
            return mCheckinRewardsGroup.getDataByIndex<CheckinRewardData>(id);
        }

        /// <summary>
        /// Clears claims only for the given circle; StartNewDay passes 1.
        /// </summary>
        private void ResetCheckinCircle(int pRewardKind) {
            foreach (CheckinRewardData reward in mCheckinRewardsGroup.getChildDatas()) {
                if (reward.baseData.circle == pRewardKind) {
                    reward.ResetClaim();
                }
            }
        }
    }
}
