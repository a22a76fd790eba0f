// Stand-in for Utilities.Components.ScheduledWaitMEC (the maker's general Unity utility library): a wait of
// `time` seconds that calls onDone, run (again) with Run and dropped with Kill. It counts the game's scaled
// frame time when checkFrameByFrame is set, real time otherwise.
using System;
using Utilities.Common;

namespace Utilities.Components
{
    public class ScheduledWaitMEC
    {
        public float time;
        public bool checkFrameByFrame;
        public Action onDone;

        private int mId;

        public void Run()
        {
            mId = WaitUtil.Start(new WaitUtil.CountdownEvent
            {
                id = mId,
                waitTime = time,
                unscaledTime = !checkFrameByFrame,
                doSomething = s => onDone.Raise()
            });
        }

        public void Kill()
        {
            if (mId != 0)
            {
                WaitUtil.RemoveTimeAction(mId);
            }
        }
    }
}
