/*
 * Tracks the runtime state of one shop bundle built from a PackDefinition: whether it may be shown
 * and bought, and the recurring sale windows ("sessions") that gate it. Three persisted timers
 * work together. The session timer counts down to the end of the current daily, weekly, monthly,
 * weekend or event window. When it finishes, EndSesson either restarts the session or arms the
 * next-session timer, whose finish listener calls StartSession again, so the two form a loop. The
 * visible timer limits how long the bundle stays showable inside a session. Scheduling needs
 * server time, so CheckSession, run from postLoad, defers StartSession until ServerManager raises
 * onInitialized when no time is known yet.
 */
using System;
using System.Collections.Generic;
using ralderix;
using Utilities.Common;
using UnityEngine;

namespace BraleVex
{
    public class BundleData : ConsumableItemData, IComparable<BundleData>
    {
        /// <summary>
        /// Values compared against baseData.VisibleCondition. Daily, weekly, monthly, weekend and
        /// event define a recurring session (see HasSesson). The VIP and reach-stage values only
        /// add a purchase requirement in CanBuyOrUse.
        /// </summary>
        private const int CONDITION_TYPE_DAILY = 0;
        private const int CONDITION_TYPE_WEEKLY = 1;
        private const int CONDITION_TYPE_MONTHLY = 2;
        private const int CONDITION_TYPE_WEEKEND = 3;
        private const int CONDITION_TYPE_TOGET_VIP_MEMBERSHIP = 4;
        private const int CONDITION_TYPE_EVENT = 5;
        private const int CONDITION_TYPE_REACH_STAGE = 6;

        /// <summary>
        /// Reward-type values of a pack's main reward that mark it as a hero, leader or pet skin;
        /// CanBuyOrUse compares against them to close a bundle whose skin is already unlocked.
        /// </summary>
        private const int BUNDLE_SKIN_1_HERO_ID = 15;
        private const int BUNDLE_SKIN_2_LEADER_ID = 16;
        private const int BUNDLE_SKIN_3_PET_ID = 17;

        public PackDefinition baseData
        {
            get;
            private set;
        }

        public BundleData(int pId, PackDefinition pBaseData) : base(pId, pBaseData)
        {
            baseData = pBaseData;

            // The three timers and the closed flag are registered through addData under
            // BundleDataEntry ids, so they belong to this object's data tree; all three timers
            // here pass true as the last argument, where ChestData passes false.
            mCurrentSessonTimer = this.addData(new TimerTask((int)BundleDataEntry.SESSION_END_COUNTDOWN, RGame.getInstance().getTimerTaskManager(), true));
            mNextSessonTimer = this.addData(new TimerTask((int)BundleDataEntry.NEXT_SESSION_COUNTDOWN, RGame.getInstance().getTimerTaskManager(), true));
            mShowingTimer = this.addData(new TimerTask((int)BundleDataEntry.VISIBLE_END_COUNTDOWN, RGame.getInstance().getTimerTaskManager(), true));
            mClosed = this.addData(new BoolData((int)BundleDataEntry.CLOSED));

            // The localization key is BUNDLE_NAME_ followed by the id, e.g. BUNDLE_NAME_7, paired
            // with the definition's defaultName.
            mLocalization = new LocalizationGetter("BUNDLE_NAME_" + pId, baseData.defaultName);
        }

        /// <summary>
        /// Stored as text: an empty value reads back as DateTime.MinValue, otherwise it goes
        /// through DateTime.Parse, so the text must be in the form DateTime.ToString writes under
        /// the current culture.
        /// </summary>
        public DateTime lastTimeActive
        {
            get
            {
                string dtStr = mLastTimeActive.getValue();
                if(string.IsNullOrEmpty(dtStr))
                {
                    return DateTime.MinValue;
                }

                return DateTime.Parse(dtStr);
            }
            private set
            {
                mLastTimeActive.setValue(value.ToString());
            }
        }

        public bool Closed
        {
            get
            {
                return mClosed.getValue();
            }
        }

        /// <summary>
        /// Null while the server clock is unknown; CheckSession and CanShow test HasValue, while
        /// the session helpers read Now.Value directly.
        /// </summary>
        private DateTime? Now
        {
            get
            {
                return ServerManager.GetCurrentTime();
            }
        }

        /// <summary>
        /// CheckSession runs after base.postLoad, and StartSession then branches on whether the
        /// session timer is already running at that point.
        /// </summary>
        public override void postLoad()
        {
            base.postLoad();

            CheckSession();
        }

        public int CompareTo(BundleData other)
        {
            return baseData.CompareTo(other.baseData);
        }

        public Sprite GetIcon()
        {
            return GeneralSetting.instance.GetShopItemIcon(baseData.iconName);
        }

        

        /// <summary>
        /// The cheat flag bypasses every other check. Without server time, only bundles without a
        /// session can show, because windows cannot be evaluated. Otherwise each window the bundle
        /// has must be open: for example, a daily bundle with VisibleDuration 3600 shows only while
        /// both the session timer and the visible timer run.
        /// </summary>
        public bool CanShow()
        {
            if (DevSetting.CheatBuilding)
            {
                return true;
            }

            if (!baseData.active)
            {
                return false;
            }

            if (!Now.HasValue)
            {
                return !HasSesson();
            }

            return (!HasSesson() || mCurrentSessonTimer.isRunning()) && (!HasVisibleDuration() || mShowingTimer.isRunning());
        }

        /// <summary>
        /// Starts from the base rule and adds extra checks only when stockNumber is 0. The side
        /// effect below can set the persisted closed flag, so a call to this method can permanently
        /// close the bundle.
        /// </summary>
        public override bool CanBuyOrUse()
        {
            bool res = base.CanBuyOrUse();
            if(stockNumber == 0)
            {
                // Same window checks as CanShow, then the VIP or stage requirement picked by
                // VisibleCondition; other condition values add nothing here.
                res = res && (!HasVisibleDuration() || mShowingTimer.isRunning()) &&
                    (!HasSesson() || mCurrentSessonTimer.isRunning());
                GameData gameDate = GameData.getInstance();
                switch(baseData.VisibleCondition)
                {
                    case CONDITION_TYPE_TOGET_VIP_MEMBERSHIP:
                        res = res && gameDate.playTrackingGroup.Vip;
                        break;
                    case CONDITION_TYPE_REACH_STAGE:
                        // The comparison is strict: with VisibleConditionValue 10 the highest
                        // stage must be at least 11.
                        res = res && gameDate.gamePlayGroup.HighestStage > baseData.VisibleConditionValue;
                        break;
                }
                
            }
            
            // Closing only moves one way in this class: the flag is set to true when the main
            // reward is a hero, leader or pet skin that the player already has unlocked, and
            // nothing here sets it back to false.
            if (!mClosed.getValue())
            {
                PackRewardDefinition packReward = baseData.GetMainReward();
                switch(packReward.rewardType)
                {
                    case BUNDLE_SKIN_1_HERO_ID:
                        {
                            SkinData skinData = GameData.getInstance().skinGroup.GetSkin(packReward.rewardId, SkinType.HeroSkin);
                            if (skinData != null && skinData.Unlocked)
                            {
                                mClosed.setValue(true);
                            }
                        }
                        break;
                    case BUNDLE_SKIN_2_LEADER_ID:
                        {
                            SkinData skinData = GameData.getInstance().skinGroup.GetSkin(packReward.rewardId, SkinType.LeaderSkin);
                            if (skinData != null && skinData.Unlocked)
                            {
                                mClosed.setValue(true);
                            }
                        }
                        break;
                    case BUNDLE_SKIN_3_PET_ID:
                        {
                            SkinData skinData = GameData.getInstance().skinGroup.GetSkin(packReward.rewardId, SkinType.PetSkin);
                            if (skinData != null && skinData.Unlocked)
                            {
                                mClosed.setValue(true);
                            }
                        }
                        break;
                }
            }

            return res && !mClosed.getValue();
        }

        public long GetCurrentSessonCountdown()
        {
            return mCurrentSessonTimer.getRemainSeconds();
        }

        public long GetNextSessonCountdown()
        {
            return mNextSessonTimer.getRemainSeconds();
        }

        /// <summary>
        /// Returns the smaller of the session and visible countdowns when a visible duration
        /// exists; e.g. 5000 s left in the session and 1200 s on the visible timer gives 1200.
        /// </summary>
        public long GetRemainingBuyableDuration()
        {
            long sessonRemain = mCurrentSessonTimer.getRemainSeconds();
            if (HasVisibleDuration())
            {
                long visibleRemain = mShowingTimer.getRemainSeconds();
                return visibleRemain < sessonRemain ? visibleRemain : sessonRemain;
            }
            return sessonRemain;
        }

        private TimerTask mCurrentSessonTimer;
        private TimerTask mNextSessonTimer;
        private TimerTask mShowingTimer;
        private BoolData mClosed;
        private StringData mLastTimeActive;

        /// <summary>
        /// True for the five calendar or event cycles. VIP, reach-stage and any other value have no
        /// session, so CanShow and CanBuyOrUse skip the session timer for them and CheckSession
        /// schedules nothing.
        /// </summary>
        public bool HasSesson()
        {
            switch (baseData.VisibleCondition)
            {
                case CONDITION_TYPE_DAILY:
                case CONDITION_TYPE_WEEKLY:
                case CONDITION_TYPE_MONTHLY:
                case CONDITION_TYPE_WEEKEND:
                case CONDITION_TYPE_EVENT:
                    return true;
                default:
                    return false;
            }
        }

        public bool HasVisibleDuration()
        {
            return baseData.VisibleDuration > 0;
        }

        /// <summary>
        /// Does nothing for bundles without a session. When server time is not yet known it
        /// subscribes OnSyncDateTime, which unsubscribes itself and then starts the session.
        /// </summary>
        public void CheckSession()
        {
            if(HasSesson())
            {
                if (Now.HasValue)
                {
                    StartSession();
                }
                else
                {
                    ServerManager.onInitialized += OnSyncDateTime;
                }
            }
        }

        /// <summary>
        /// With time left in the window, a session timer that is not yet running marks a new
        /// session: the buy count is reset and the visible timer is force-restarted. Then the
        /// session timer is started with the exact seconds left and given a listener that calls
        /// EndSesson. A timer that is already running keeps its buy count and is restarted with the
        /// recomputed remainder. With no time left, e.g. a weekend bundle on a weekday, which gives
        /// 0, the listener is cleared and EndSesson schedules the next start.
        /// </summary>
        private void StartSession()
        {
            long secondsTillCurSessonEnd = GetSecondsTillCurSessonEnd();
            if(secondsTillCurSessonEnd > 0)
            {
                if(!mCurrentSessonTimer.isRunning())
                {
                    ResetSessonBuyCount();
                    StartShowingItem(true);
                }
                mCurrentSessonTimer.start(secondsTillCurSessonEnd);
                mCurrentSessonTimer.setTaskFinishListener((TimerTask task, long remainSeconds) => { EndSesson(); });
            }
            else
            {
                mCurrentSessonTimer.setTaskFinishListener(null);
                EndSesson();
            }
        }

        private LocalizationGetter mLocalization;

        /// <summary>
        /// Rechecks the current window first and restarts the session if it still has time.
        /// Otherwise it arms the next-session timer, whose listener calls StartSession. It clears
        /// that listener when the computed wait is not positive, which leaves the loop stopped.
        /// </summary>
        private void EndSesson()
        {
            long secondTillCurSesssonEnd = GetSecondsTillCurSessonEnd();
            if (secondTillCurSesssonEnd > 0)
            {
                StartSession();
            }
            else
            {
                long secondsTillNextSessonStart = GetSecondsTillNextSessonStart();
                if (secondsTillNextSessonStart > 0)
                {
                    mNextSessonTimer.start(secondsTillNextSessonStart);
                    mNextSessonTimer.setTaskFinishListener((TimerTask task, long remainSeconds) => { StartSession(); });
                }
                else
                {
                    mNextSessonTimer.setTaskFinishListener(null);
                }
                
            }
        }

        /// <summary>
        /// Seconds until the current window closes, truncated to long; 0 means no open window.
        /// Daily ends at the next midnight: at 18:30 this gives 19800 seconds. Weekend yields 0
        /// from Monday to Friday, because diffSeconds stays 0. Event countdowns come from
        /// ServerManager, and unknown condition values give 0.
        /// </summary>
        private long GetSecondsTillCurSessonEnd()
        {
            double diffSeconds = 0;
            switch (baseData.VisibleCondition)
            {
                case CONDITION_TYPE_DAILY:
                    diffSeconds = (Now.Value.Date.AddDays(1) - Now.Value).TotalSeconds;
                    break;
                case CONDITION_TYPE_WEEKLY:
                    diffSeconds = (Utilities.Common.TimeHelper.GetEndTimeOfWeekDay(Now.Value, DayOfWeek.Sunday) - Now.Value).TotalSeconds;
                    break;
                case CONDITION_TYPE_MONTHLY:
                    diffSeconds = (Utilities.Common.TimeHelper.GetEndTimeOfMonth(Now.Value) - Now.Value).TotalSeconds;
                    break;
                case CONDITION_TYPE_WEEKEND:
                    if(Now.Value.DayOfWeek == DayOfWeek.Saturday || Now.Value.DayOfWeek == DayOfWeek.Sunday)
                    {
                        diffSeconds = (Utilities.Common.TimeHelper.GetEndTimeOfWeekDay(Now.Value, DayOfWeek.Sunday) - Now.Value).TotalSeconds;
                    }
                    break;
                case CONDITION_TYPE_EVENT:
                    diffSeconds = ServerManager.GetCountdownOfEvent(baseData.EventType);
                    break;
            }
            return (long)diffSeconds;
        }

        /// <summary>
        /// Daily, weekly and monthly compute the same value as GetSecondsTillCurSessonEnd, because
        /// the next window starts where the current one ends. Weekend uses
        /// TimeHelper.GetStartTimeOfWeekDay with Saturday, and event uses the server's countdown to
        /// the next event.
        /// </summary>
        private long GetSecondsTillNextSessonStart()
        {
            double diffSeconds = 0;
            switch (baseData.VisibleCondition)
            {
                case CONDITION_TYPE_DAILY:
                    diffSeconds = (Now.Value.Date.AddDays(1) - Now.Value).TotalSeconds;
                    break;
                case CONDITION_TYPE_WEEKLY:
                    diffSeconds = (Utilities.Common.TimeHelper.GetEndTimeOfWeekDay(Now.Value, DayOfWeek.Sunday) - Now.Value).TotalSeconds;
                    break;
                case CONDITION_TYPE_MONTHLY:
                    diffSeconds = (Utilities.Common.TimeHelper.GetEndTimeOfMonth(Now.Value) - Now.Value).TotalSeconds;
                    break;
                case CONDITION_TYPE_WEEKEND:
                    diffSeconds = (Utilities.Common.TimeHelper.GetStartTimeOfWeekDay(Now.Value, DayOfWeek.Saturday) - Now.Value).TotalSeconds;
                    break;
                case CONDITION_TYPE_EVENT:
                    diffSeconds = ServerManager.GetCountdownToNextEvent(baseData.EventType);
                    break;
            }
            return (long)diffSeconds;
        }


        /// <summary>
        /// Runs the visible timer for VisibleDuration seconds, clamped to the time left in the
        /// session so that it never outlasts the session: VisibleDuration 7200 with 3000 s left
        /// starts a 3000-second timer. pForceReset restarts a timer that is already running.
        /// </summary>
        private void StartShowingItem(bool pForceReset)
        {
            if (baseData.VisibleDuration > 0 && (!mShowingTimer.isRunning() | pForceReset))
            {
                long secondsTillEnd = GetSecondsTillCurSessonEnd();
                long duration = baseData.VisibleDuration < secondsTillEnd ? baseData.VisibleDuration : secondsTillEnd;
                mShowingTimer.start(duration);
            }
        }

        public string GetName()
        {
            return mLocalization.Get();
        }

        /// <summary>
        /// Each PackRewardDefinition becomes a RewardInfo with its fixed type, id, amount and
        /// rarity, with no random roll as there is for chests; LogicGeneral.CollectRewards
        /// processes the list and its result is returned.
        /// </summary>
        protected override List<RewardInfo> ClamRewards()
        {
            List<RewardInfo> rewards = new List<RewardInfo>();
            foreach(PackRewardDefinition packReward in baseData.rewards)
            {
                rewards.Add(new RewardInfo(packReward.rewardType, packReward.rewardId, packReward.rewardAmount, packReward.rewardRarity, 0));
            }
            return LogicGeneral.CollectRewards(rewards);
        }

        private void OnSyncDateTime()
        {
            ServerManager.onInitialized -= OnSyncDateTime;
            StartSession();
        }
    }
    
    /// <summary>
    /// Child data ids used by BundleData's addData calls; they key the persisted timers and the
    /// closed flag.
    /// </summary>
    public enum BundleDataEntry
    {
        SESSION_END_COUNTDOWN = 11,
        NEXT_SESSION_COUNTDOWN = 12,
        VISIBLE_END_COUNTDOWN = 13,
        CLOSED = 14
    }

    public enum PackType
    {
        DIAMOND,
        GOLD,
        COMBO
    }
}
