// Stand-in for the Spine runtime (spine-csharp, namespace Spine): AnimationState with its tracks, queued
// entries and Complete/Event callbacks, TrackEntry, Event, EventData. Nothing is posed or drawn:
// track time advances when the owning component's Update steps the state, and the callbacks fire as it passes
// an animation's duration. With no Spine data an animation has no timed events (see SkeletonData).
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// Spine's AnimationState is built from an AnimationStateData with mix times, blends from one
    /// entry into the next, and raises Start, Interrupt, End and Dispose as well. This stub has no
    /// mixes, switches a track straight to its queued entry, and only ever raises Complete.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Complete;
        /// <summary>
        /// Nothing in this stub raises Event, nor TrackEntry.Event. Spine raises it for each event
        /// key that an animation's time passes.
        /// </summary>
        public event TrackEntryEventDelegate Event;

        private readonly SkeletonData mData;
        private readonly List<TrackEntry> mTracks = new List<TrackEntry>();
        private readonly List<TrackEntry> mPending = new List<TrackEntry>();

        public float TimeScale { get; set; } = 1f;

        internal AnimationState(SkeletonData pData)
        {
            mData = pData;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = newEntry(trackIndex, animationName, loop);
            setCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = getCurrent(trackIndex);
            if (last == null)
            {
                // An empty track starts the entry at once.
                return SetAnimation(trackIndex, animationName, loop);
            }
            while (last.mNext != null)
            {
                last = last.mNext;
            }
            TrackEntry entry = newEntry(trackIndex, animationName, loop);
            // delay <= 0: start when the previous entry reaches its end, shifted by delay.
            entry.mDelay = delay <= 0f ? Math.Max(last.mAnimation.duration + delay, 0f) : delay;
            last.mNext = entry;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < mTracks.Count; i++)
            {
                clearTrack(i);
            }
        }

        public void ClearTrack(int trackIndex)
        {
            clearTrack(trackIndex);
        }

        // Stepped by the owning component's Update with its scaled frame time.
        internal void Update(float pDelta)
        {
            pDelta *= TimeScale;
            for (int i = 0; i < mTracks.Count; i++)
            {
                TrackEntry entry = mTracks[i];
                if (entry == null)
                {
                    continue;
                }
                float lastTime = entry.TrackTime;
                entry.TrackTime += pDelta;
                float duration = entry.mAnimation.duration;
                bool completed;
                if (duration <= 0f)
                {
                    // A zero-length animation completes on its first update, and a looping one on each that moves time.
                    completed = !entry.mCompleted || (entry.mLoop && pDelta > 0f);
                }
                else if (entry.mLoop)
                {
                    completed = Math.Floor(entry.TrackTime / duration) > Math.Floor(lastTime / duration);
                }
                else
                {
                    completed = !entry.mCompleted && entry.TrackTime >= duration;
                }
                if (completed)
                {
                    entry.mCompleted = true;
                    mPending.Add(entry);
                }
                while (entry.mNext != null && entry.TrackTime >= entry.mNext.mDelay)
                {
                    TrackEntry next = entry.mNext;
                    next.TrackTime = entry.TrackTime - next.mDelay;
                    setCurrent(i, next);
                    entry = next;
                }
            }
            drain();
        }

        private TrackEntry newEntry(int pTrackIndex, string pAnimationName, bool pLoop)
        {
            Animation animation = mData.FindAnimation(pAnimationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + pAnimationName, "animationName");
            }
            return new TrackEntry(pTrackIndex, animation, pLoop);
        }

        internal TrackEntry getCurrent(int pTrackIndex)
        {
            return pTrackIndex < mTracks.Count ? mTracks[pTrackIndex] : null;
        }

        private void setCurrent(int pTrackIndex, TrackEntry pEntry)
        {
            while (mTracks.Count <= pTrackIndex)
            {
                mTracks.Add(null);
            }
            mTracks[pTrackIndex] = pEntry;
        }

        /// <summary>
        /// This drops the current entry and its queue without any callback. Spine's ClearTrack
        /// raises End and Dispose for those entries.
        /// </summary>
        private void clearTrack(int pTrackIndex)
        {
            TrackEntry current = getCurrent(pTrackIndex);
            if (current != null)
            {
                current.mNext = null;
                mTracks[pTrackIndex] = null;
            }
        }

        // Callbacks fire after the state is consistent.
        private void drain()
        {
            try
            {
                for (int i = 0; i < mPending.Count; i++)
                {
                    TrackEntry entry = mPending[i];
                    entry.raiseComplete();
                    Complete?.Invoke(entry);
                }
            }
            finally
            {
                mPending.Clear();
            }
        }
    }

    public class TrackEntry
    {
        public int trackIndex;
        internal readonly Animation mAnimation;
        internal readonly bool mLoop;
        internal float mDelay;
        internal bool mCompleted;
        internal TrackEntry mNext;

        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        public float TrackTime { get; set; }

        internal TrackEntry(int pTrackIndex, Animation pAnimation, bool pLoop)
        {
            trackIndex = pTrackIndex;
            mAnimation = pAnimation;
            mLoop = pLoop;
        }

        public Animation Animation
        {
            get { return mAnimation; }
        }

        internal void raiseComplete()
        {
            Complete?.Invoke(this);
        }
    }

    public class Event
    {
        public EventData Data { get; }
    }

    public class EventData
    {
        public string name;

        public string Name
        {
            get { return name; }
        }
    }
}
