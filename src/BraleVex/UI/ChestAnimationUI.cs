using System;
using Spine;
using Spine.Unity;
using Utilities.Common;

namespace BraleVex.UI
{
    // A chest's Spine animation on the UI: the chest type is its skin ("1", "2" ...); it stands, opens, or
    // goes on opening for the next reward, and tells when that is done.
    [Serializable]
    public class ChestAnimationUI
    {
        private const string ANIM_STAND = "idle";
        private const string ANIM_OPEN = "open";
        private const string ANIM_CONTINUE = "continue";

        public SkeletonGraphic chestAnimation;

        public void SetType(int pType)
        {
            // Initializes the skeleton first if it is not built yet, so a skin can be set before
            // the graphic has started.
            if (chestAnimation.Skeleton == null)
            {
                chestAnimation.Initialize(false);
            }
            // The skin name is the type as text, so 2 becomes "2".
            chestAnimation.Skeleton.SetSkin(pType.ToString());
        }

        public void Stand()
        {
            chestAnimation.Play(ANIM_STAND, true);
        }

        public void Open(AnimationState.TrackEntryEventDelegate pOnEvent, Action pOnOpened)
        {
            // pOnOpened is raised from the completion callback, and pOnEvent receives the clip's
            // Spine events.
            chestAnimation.PlayFromStart(ANIM_OPEN, false, pTrack => pOnOpened.Raise(), pOnEvent);
        }

        public void Cont(AnimationState.TrackEntryEventDelegate pOnEvent, Action pOnOpened)
        {
            chestAnimation.PlayFromStart(ANIM_CONTINUE, false, pTrack => pOnOpened.Raise(), pOnEvent);
        }
    }
}
