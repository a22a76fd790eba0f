/*
 * Shows an aura animation around a character. appear and disappear switch its visibility and a
 * showing flag. disappearDelay sets a countdown that onManagedUpdate uses to hide the aura later.
 * onPassiveBuff plays a one-shot passive animation in the named skin without setting that flag.
 * sortZOrder spreads the aura's three layers around the given sorting order.
 */
using UnityEngine;
using ralderix;
namespace BraleVex
{
    public class SkillAura : MonoBehaviour
    {
        public const string SKIN_ATK = "atk";
        public const string SKIN_DEF = "def";
        public const string SKIN_ULT = "ult";
        private static readonly string[] SKINS = { SKIN_ATK, SKIN_DEF, SKIN_ULT };
        private const string ANIM_APPEAR = "appear";
        private const string ANIM_IDLE = "idle";
        private const string ANIM_DISAPPEAR = "disappear";
        private const string ANIM_PASSIVE = "passiveAuraActive";
        public Spine.Unity.SkeletonAnimation skeletonAnimation;
        public MeshRenderer auraLayer;
        public MeshRenderer botHalo;
        public MeshRenderer upHalo;
        private bool mShowing;
        private float mDelaySecondsToHide;
        public void appear(SkillBehavior pSkill)
        {
            if (!mShowing)
            {
                this.setVisible(true);
                // Loops the idle animation for as long as the aura stays shown.
                skeletonAnimation.AnimationState.SetAnimation(0, ANIM_IDLE,true);
                mShowing = true;
            }
        }
        public void disappear()
        {
            if (mShowing)
            {
                this.setVisible(false);
                mShowing = false;
            }
        }

        public void onManagedUpdate(float pSecondsElapsed)
        {
            // The countdown only runs while shown and only when a positive delay was set; the aura
            // hides on the tick that reaches zero.
            if (mShowing && mDelaySecondsToHide > 0)
            {
                mDelaySecondsToHide -= pSecondsElapsed;
                if (mDelaySecondsToHide <= 0)
                {
                    disappear();
                }
            }
        }
        public void disappearDelay(float pSeconds)
        {
            // Only stores the delay; hiding happens later in onManagedUpdate.
            mDelaySecondsToHide = pSeconds;
        }
        public void onPassiveBuff(string pSkinName)
        {
            // Only runs when the aura is not shown, and leaves mShowing false, so a later appear
            // still switches to the idle loop.
            if (!mShowing)
            {
                this.setVisible(true);
                skeletonAnimation.Skeleton.SetSkin(pSkinName);
                skeletonAnimation.AnimationState.SetAnimation(0, ANIM_PASSIVE, false);
            }
        }

        public void sortZOrder(int pZOrder)
        {
            // e.g. pZOrder 10 gives aura 8, bottom halo 9 and top halo 11, with 10 left between
            // the halos.
            auraLayer.sortingOrder = pZOrder - 2;
            botHalo.sortingOrder = pZOrder - 1;
            upHalo.sortingOrder = pZOrder + 1;
        }
    }

}
