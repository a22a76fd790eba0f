using System.Collections.Generic;

namespace ralderix
{
    /// <summary>
    /// Keeps the running timer tasks and finishes those whose end time has come, by the clock: a task loaded
    /// from the save with an end time that passed while the game was closed finishes at the first update,
    /// and its listener gets the overdue seconds as a negative remainder.
    /// </summary>
    public class TimerTaskManager
    {
        private readonly TimeManager mTimeManager;
        private readonly List<TimerTask> mRunningTasks = new List<TimerTask>();

        internal TimerTaskManager(TimeManager pTimeManager)
        {
            mTimeManager = pTimeManager;
        }

        internal long getNowSeconds()
        {
            return mTimeManager.getCurrentServerSeconds();
        }

        internal void add(TimerTask pTask)
        {
            if (!mRunningTasks.Contains(pTask))
            {
                mRunningTasks.Add(pTask);
            }
        }

        internal void remove(TimerTask pTask)
        {
            mRunningTasks.Remove(pTask);
        }

        internal void update()
        {
            long now = getNowSeconds();
            // a finish listener may start or stop tasks
            foreach (TimerTask task in mRunningTasks.ToArray())
            {
                if (task.isRunning() && task.getEndSeconds() <= now)
                {
                    task.finish(task.getEndSeconds() - now);
                }
            }
        }
    }
}
