/*
 * Resurrection effect that restarts its Spine "appear" clip, without looping, on either start
 * path.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class FxResurrect : InGameFx
	{
        public Spine.Unity.SkeletonAnimation skeletonAnimation;
        /// <summary>
        /// The base call schedules the release and places the effect before the clip restarts.
        /// </summary>
        public override void startFx(Vector3 pPosition, int pZOrder, float pDuration = 0.5f)
        {
            base.startFx(pPosition, pZOrder, pDuration);
            skeletonAnimation.AnimationState.SetAnimation(0, "appear", false);
        }

        /// <summary>
        /// The clip restarts before the base places the effect; a negative duration skips the timed
        /// release.
        /// </summary>
        public override InGameFx startFxAtTargetPosition(GameCharacterController pTarget, int pZOrder, float pDuration = 0.5f, bool pFollow = false, int pZindexDeviation = 0)
        {
            skeletonAnimation.AnimationState.SetAnimation(0, "appear", false);
            return base.startFxAtTargetPosition(pTarget, pZOrder, pDuration, pFollow, pZindexDeviation);
        }
    }
}
