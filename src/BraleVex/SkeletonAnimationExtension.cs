using Spine;
using Spine.Unity;

namespace BraleVex
{
    public static class SkeletonAnimationExtension
    {
        /// <summary>
        /// Plays an animation from its start on the first track; pOnComplete is called each time it completes.
        /// </summary>
        public static TrackEntry PlayFromStart(this SkeletonAnimation pTarget, string pAnimation, bool pLoop, AnimationState.TrackEntryDelegate pOnComplete = null)
        {
            // Track 0 is replaced, which cuts off whatever ran there. Handlers added here stay on
            // the returned entry for as long as it plays.
            TrackEntry lEntry = pTarget.AnimationState.SetAnimation(0, pAnimation, pLoop);
            if (pOnComplete != null)
            {
                lEntry.Complete += pOnComplete;
            }
            return lEntry;
        }
    }
}
