using System;

namespace ralderix
{
    /// <summary>
    /// The framework's root, created before anything else: the event bus, the clock and the timers.
    /// The game's start calls update() once a frame, which finishes the timers whose time is up.
    /// </summary>
    public class RGame
    {
        private static RGame sInstance;

        private readonly EventDispatcher mEventDispatcher;
        private readonly TimeManager mTimeManager;
        private readonly TimerTaskManager mTimerTaskManager;

        public RGame()
        {
            mEventDispatcher = new EventDispatcher();
            mTimeManager = new TimeManager();
            mTimerTaskManager = new TimerTaskManager(mTimeManager);
            sInstance = this;
        }

        public static RGame getInstance()
        {
            if (sInstance == null)
            {
                new RGame();
            }
            return sInstance;
        }

        public static void addListener<T>(Action<T> pListener)
        {
            getInstance().mEventDispatcher.addListener(pListener);
        }

        public static void removeListener<T>(Action<T> pListener)
        {
            getInstance().mEventDispatcher.removeListener(pListener);
        }

        public static void raiseEvent(GameEvent pEvent)
        {
            getInstance().mEventDispatcher.raise(pEvent);
        }

        public EventDispatcher getEventDispatcher()
        {
            return mEventDispatcher;
        }

        public TimerTaskManager getTimerTaskManager()
        {
            return mTimerTaskManager;
        }

        public TimeManager getTimeManager()
        {
            return mTimeManager;
        }

        /// <summary>Called once a frame by the game's start.</summary>
        public void update()
        {
            mTimerTaskManager.update();
        }
    }
}
