using System;
using UnityEngine;

namespace BraleVex
{
    /// <summary>Receives the events of the stage transition animation and hands them to the listeners set.</summary>
    public class StageFXListener : MonoBehaviour
    {
        private Action mOnNewWorldStart;
        private Action mOnNewWorldEnd;

        /// <summary>
        /// After this, transitions call nothing until new listeners are set.
        /// </summary>
        public void clearEvents()
        {
            mOnNewWorldStart = null;
            mOnNewWorldEnd = null;
        }

        public void setOnNewWorldStartListener(Action pListener)
        {
            // Each setter replaces the listener, so only one listener per event is kept.
            mOnNewWorldStart = pListener;
        }

        public void setOnNewWorldEndListener(Action pListener)
        {
            mOnNewWorldEnd = pListener;
        }

        // animation event: the new world starts showing
        private void onNewWorldStart()
        {
            // Unity calls these handlers by name from the animation, so renaming one silently
            // disconnects the event.
            if (mOnNewWorldStart != null)
            {
                mOnNewWorldStart();
            }
        }

        // animation event: the transition is over
        private void onNewWorldEnd()
        {
            if (mOnNewWorldEnd != null)
            {
                mOnNewWorldEnd();
            }
        }
    }
}
