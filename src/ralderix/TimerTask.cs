using System;
using System.Globalization;
using UnityEngine;

namespace ralderix
{
    /// <summary>
    /// A countdown kept in the saved data tree: its end time (server seconds) is saved, so it runs on while
    /// the game is closed. Its manager finishes it when the time is up and calls the finish listener with
    /// the remaining seconds (zero or less: minus the seconds it is overdue).
    /// </summary>
    public class TimerTask : FunData
    {
        private readonly TimerTaskManager mManager;
        private long mEndSeconds;
        private bool mRunning;
        private Action<TimerTask, long> mFinishListener;

        // pServerTime: count on the server's clock rather than the device's; here both are this machine's clock.
        public TimerTask(int pId, TimerTaskManager pManager, bool pServerTime = false) : base(pId)
        {
            mManager = pManager;
        }

        public void start(long pSeconds)
        {
            mEndSeconds = mManager.getNowSeconds() + pSeconds;
            mRunning = true;
            mManager.add(this);
        }

        public void stop()
        {
            mRunning = false;
            mManager.remove(this);
        }

        public bool isRunning()
        {
            return mRunning;
        }

        public long getRemainSeconds()
        {
            return mRunning ? Math.Max(0, mEndSeconds - mManager.getNowSeconds()) : 0;
        }

        /// <summary>Brings the end nearer by pSeconds; the manager finishes the task if that end has passed.</summary>
        public void passSeconds(long pSeconds)
        {
            if (mRunning)
            {
                mEndSeconds -= pSeconds;
            }
        }

        /// <summary>Finishes the task now.</summary>
        public void markFinished()
        {
            if (mRunning)
            {
                finish(0);
            }
        }

        public void setTaskFinishListener(Action<TimerTask, long> pListener)
        {
            mFinishListener = pListener;
        }

        internal long getEndSeconds()
        {
            return mEndSeconds;
        }

        internal void finish(long pRemainSeconds)
        {
            stop();
            save();
            if (mFinishListener != null)
            {
                mFinishListener(this, pRemainSeconds);
            }
        }

        public override void load()
        {
            long endSeconds;
            string saved = PlayerPrefs.GetString(getKey(), null);
            if (!string.IsNullOrEmpty(saved) && long.TryParse(saved, NumberStyles.Integer, CultureInfo.InvariantCulture, out endSeconds))
            {
                if (endSeconds > 0)
                {
                    mEndSeconds = endSeconds;
                    mRunning = true;
                    mManager.add(this);
                }
                else
                {
                    stop();
                }
            }
        }

        public override void save()
        {
            if (isSaveEnabled())
            {
                PlayerPrefs.SetString(getKey(), (mRunning ? mEndSeconds : 0).ToString(CultureInfo.InvariantCulture));
            }
        }

        public override void resetData()
        {
            stop();
        }
    }
}
