/*
 * Persists player tracking values: like and review state, total money invested, loss count,
 * retention and tutorial flags, VIP status and prestige count, each as a child value keyed by a
 * PlayTrackingDataEntry id. Most members only read these values; the logic is in the review
 * prompt. ReviewLater stores the current server time and sets a snooze flag. ShouldShowReivew then
 * holds the prompt back until the day of the month differs from that stored time; at that point it
 * clears the snooze and falls back to whether a review was given. ShouldShowReivew returns false
 * while server time is unknown.
 */
using ralderix;
using System;

namespace BraleVex
{
    public class PlayTrackingGroup : DataGroup
    {
        private BoolData mPressedLike;

        private FloatData mTotalMoneyInvest;

        private IntegerData mLostCount;

        private BoolData mReviewed;
        private BoolData mReviewedLater;
        private StringData mLastTimeShowReview;

        private BoolData mSent3DayRetention;

        private BoolData mSent7DayRetention;

        private BoolData mSentStartTutorial;

        private BoolData mIsVip;

        private IntegerData mPrestigateCount;

        public bool PressedLike
        {
            get
            {
                return mPressedLike.getValue();
            }
        }
        
        public float TotalMoneyInvest
        {
            get
            {
                return mTotalMoneyInvest.getValue();
            }
        }

        public int LostCount
        {
            get
            {
                return mLostCount.getValue();
            }
        }

        public bool Reviewed
        {
            get
            {
                return mReviewed.getValue();
            }
        }
        public bool ReviewedLater
        {
            get
            {
                return mReviewedLater.getValue();
            }
        }
        /// <summary>
        /// Stored as text from DateTime.ToString and read back with DateTime.Parse; an empty value
        /// reads as DateTime.MinValue.
        /// </summary>
        public DateTime LastTimeShowReview
        {
            get
            {
                string dtStr = mLastTimeShowReview.getValue();
                if(string.IsNullOrEmpty(dtStr))
                {
                    return DateTime.MinValue;
                }
                return DateTime.Parse(dtStr);
            }
            private set
            {
                mLastTimeShowReview.setValue(value.ToString());
            }
        }

        private DateTime? Now
        {
            get
            {
                return ServerManager.GetCurrentTime();
            }
        }

        public bool Sent3DayRetention
        {
            get
            {
                return mSent3DayRetention.getValue();
            }
        }

        public bool Sent7DayRetention
        {
            get
            {
                return mSent7DayRetention.getValue();
            }
        }

        public bool SentStartTutorial
        {
            get
            {
                return mSentStartTutorial.getValue();
            }
        }

        public bool Vip
        {
            get
            {
                return mIsVip.getValue();
            }
        }

        public int PrestigateCount
        {
            get
            {
                return mPrestigateCount.getValue();
            }
        }

        public PlayTrackingGroup(int pId) : base(pId)
        {
            mPressedLike = this.addData(new BoolData((int)PlayTrackingDataEntry.PRESSED_LIKE, false));

            mTotalMoneyInvest = this.addData(FloatData.create((int)PlayTrackingDataEntry.TOTAL_MONEY_INVEST, 0f));

            mIsVip = this.addData(new BoolData((int)PlayTrackingDataEntry.VIP));

            mLostCount = this.addData(new IntegerData((int)PlayTrackingDataEntry.LOST_COUNT, 0));

            mReviewed = this.addData(new BoolData((int)PlayTrackingDataEntry.REVIEWD, false));

            mReviewedLater = this.addData(new BoolData((int)PlayTrackingDataEntry.REVIEWD_LATER, false));

            // The empty default makes LastTimeShowReview read as DateTime.MinValue until
            // ReviewLater first stores a time.
            mLastTimeShowReview = this.addData(new StringData((int)PlayTrackingDataEntry.LAST_TIME_SHOW_REVIEW, ""));

            mSent3DayRetention = this.addData(new BoolData((int)PlayTrackingDataEntry.SENT_3_DAY_RETENTION, false));

            mSent7DayRetention = this.addData(new BoolData((int)PlayTrackingDataEntry.SENT_7_DAY_RETENTION, false));

            mSentStartTutorial = this.addData(new BoolData((int)PlayTrackingDataEntry.SENT_START_TUTORIAL, false));

            mPrestigateCount = this.addData(new IntegerData((int)PlayTrackingDataEntry.PRESTIGE_COUNT));

        }

        public override void postLoad()
        {
            base.postLoad();


        }

        /// <summary>
        /// Only the Day component is compared: after snoozing at 23:50 on the 5th, a check at 00:01
        /// on the 6th counts as a new day. Clearing the snooze is persisted, so later calls go
        /// straight to the Reviewed check.
        /// </summary>
        public bool ShouldShowReivew()
        {
            if (!Now.HasValue)
            {
                return false;
            }
            if(ReviewedLater)
            {
                int lastDay = LastTimeShowReview.Day;
                int nowDay = Now.Value.Day;
                if(lastDay != nowDay)
                {
                    mReviewedLater.setValue(false);
                    return !Reviewed;
                }
                return false;
            }
            return !Reviewed;
        }

        /// <summary>
        /// Reads Now.Value, so server time must already be known when this is called.
        /// </summary>
        public void ReviewLater()
        {
            mReviewedLater.setValue(true);
            LastTimeShowReview = Now.Value;
        }

        /// <summary>
        /// Adds to the running float total.
        /// </summary>
        public void AddInvestMoney(float pAmount)
        {
            mTotalMoneyInvest.addValue(pAmount);
        }

        public void CountPrestige()
        {
            mPrestigateCount.addValue(1);
        }
    }

    /// <summary>
    /// Explicit ids, not in declaration order; each one keys a child value added in the
    /// constructor.
    /// </summary>
    public enum PlayTrackingDataEntry
    {
        VIP = 6,
        LOST_COUNT = 8,

        REVIEWD = 9,
        REVIEWD_LATER = 10,
        LAST_TIME_SHOW_REVIEW = 11,
        PRESSED_LIKE = 4,

        TOTAL_MONEY_INVEST = 5,

        SENT_3_DAY_RETENTION = 13,

        SENT_7_DAY_RETENTION = 14,

        SENT_START_TUTORIAL = 15,

        PRESTIGE_COUNT = 16
    }
}
