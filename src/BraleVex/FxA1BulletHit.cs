using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// A hit: plays its Spine animation once from the start and ends after the fx's duration.
    /// </summary>
    public class FxA1BulletHit : InGameFx
    {
        public Spine.Unity.SkeletonAnimation skeletonAnimation;

        public override void startFx(Vector3 pPosition, int pZOrder, float pDuration = 0.5f)
        {
            base.startFx(pPosition, pZOrder, pDuration);
            // Track 0, not looping: each reuse plays the animation from its start instead of
            // carrying on from the last play.
            skeletonAnimation.AnimationState.SetAnimation(0, "animation", false);
        }

        public override InGameFx startFxAtTargetPosition(GameCharacterController pTarget, int pZOrder, float pDuration = 0.5f, bool pFollow = false, int pZindexDeviation = 0)
        {
            skeletonAnimation.AnimationState.SetAnimation(0, "animation", false);
            return base.startFxAtTargetPosition(pTarget, pZOrder, pDuration, pFollow, pZindexDeviation);
        }
    }
}
