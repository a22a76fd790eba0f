// Stand-in for Utilities.Common.SpineExtension (the maker's general Unity utility library): playing an
// animation on track 0 of a Spine component with callbacks for its end and its events, asking skeleton data
// for a skin, and applying a changed initial skin.
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;

namespace Utilities.Common
{
    public static class SpineExtension
    {
        public static TrackEntry Play(this SkeletonGraphic pTarget, string pAnimation, bool pLoop = false,
            AnimationState.TrackEntryDelegate pOnComplete = null, AnimationState.TrackEntryEventDelegate pOnEvent = null)
        {
            return Play(pTarget.AnimationState, pAnimation, pLoop, pOnComplete, pOnEvent, false);
        }

        public static TrackEntry Play(this SkeletonAnimation pTarget, string pAnimation, bool pLoop = false,
            AnimationState.TrackEntryDelegate pOnComplete = null, AnimationState.TrackEntryEventDelegate pOnEvent = null)
        {
            return Play(pTarget.AnimationState, pAnimation, pLoop, pOnComplete, pOnEvent, false);
        }

        public static TrackEntry Play(this SkeletonGraphicMultiObject pTarget, string pAnimation, bool pLoop = false,
            AnimationState.TrackEntryDelegate pOnComplete = null, AnimationState.TrackEntryEventDelegate pOnEvent = null)
        {
            return Play(pTarget.AnimationState, pAnimation, pLoop, pOnComplete, pOnEvent, false);
        }

        // As Play, but the track is cleared first: nothing of the animation before carries over.
        public static TrackEntry PlayFromStart(this SkeletonGraphic pTarget, string pAnimation, bool pLoop = false,
            AnimationState.TrackEntryDelegate pOnComplete = null, AnimationState.TrackEntryEventDelegate pOnEvent = null)
        {
            return Play(pTarget.AnimationState, pAnimation, pLoop, pOnComplete, pOnEvent, true);
        }

        public static TrackEntry PlayFromStart(this SkeletonGraphicMultiObject pTarget, string pAnimation, bool pLoop = false,
            AnimationState.TrackEntryDelegate pOnComplete = null, AnimationState.TrackEntryEventDelegate pOnEvent = null)
        {
            return Play(pTarget.AnimationState, pAnimation, pLoop, pOnComplete, pOnEvent, true);
        }

        public static bool ContainSkin(this SkeletonData pData, string pSkinName)
        {
            return pData != null && pSkinName != null && pData.FindSkin(pSkinName) != null;
        }

        // Puts the (changed) initial skin on the skeleton that is shown.
        public static void RefreshRenderer(this SkeletonAnimation pTarget)
        {
            if (pTarget.skeleton == null)
            {
                pTarget.Initialize(false);
            }
            else if (!string.IsNullOrEmpty(pTarget.initialSkinName))
            {
                pTarget.skeleton.SetSkin(pTarget.initialSkinName);
            }
        }

        private static TrackEntry Play(AnimationState pState, string pAnimation, bool pLoop,
            AnimationState.TrackEntryDelegate pOnComplete, AnimationState.TrackEntryEventDelegate pOnEvent, bool pFromStart)
        {
            if (pFromStart)
            {
                pState.ClearTrack(0);
            }
            TrackEntry tEntry = pState.SetAnimation(0, pAnimation, pLoop);
            if (pOnComplete != null)
            {
                tEntry.Complete += pOnComplete;
            }
            if (pOnEvent != null)
            {
                tEntry.Event += pOnEvent;
            }
            return tEntry;
        }
    }
}
