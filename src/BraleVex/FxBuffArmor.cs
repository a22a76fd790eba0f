namespace BraleVex
{
    /// <summary>
    /// A buff or debuff on a character: appears, then loops until the effect it shows ends (deactivate).
    /// </summary>
    public class FxBuffArmor : InGameFx
    {
        public Spine.Unity.SkeletonAnimation skeletonAnimation;

        public override InGameFx startFxAtTargetPosition(GameCharacterController pTarget, int pZOrder, float pDuration = 0.5f, bool pFollow = false, int pZindexDeviation = 0)
        {
            var lAnimationState = skeletonAnimation.AnimationState;
            lAnimationState.SetAnimation(0, "appear", false);
            // A queued entry with delay 0 makes "idle" start when "appear" ends; it then loops
            // until the fx is stopped.
            lAnimationState.AddAnimation(0, "idle", true, 0f);
            return base.startFxAtTargetPosition(pTarget, pZOrder, pDuration, pFollow, pZindexDeviation);
        }
    }
}
