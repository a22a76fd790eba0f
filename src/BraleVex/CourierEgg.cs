/*
 * Plays the egg's Spine animations. Idle clears the exploding flag and plays the idle clip,
 * Explode sets the flag and forwards the clip's completion and event callbacks, and Update keeps
 * playback speed in step with game speed.
 */
using UnityEngine;
using Spine.Unity;
using Utilities.Inspector;
using Spine;
using Utilities.Common;

namespace BraleVex
{
    public class CourierEgg : MonoBehaviour
    {
        [SerializeField]
        private SkeletonAnimation mAnim;
        [SerializeField, SpineAnimation]
        private string            mIdleAnim;
        [SerializeField, SpineAnimation]
        private string            mExplosionAnim;

        private MeshRenderer      mRenderer;

        [ReadOnly]
        public bool exploding;

        #region Unity Control Methods

        internal void Idle()
        {
            exploding = false;
            mAnim.Play(mIdleAnim);
        }

        internal void Explode(System.Action pOnComplete, System.Action pOnEvent)
        {
            // Set before playing so the controller's landing callback can tell an explosion is
            // already under way.
            exploding = true;

            mAnim.Play(mExplosionAnim, false,
                (track) =>
                {
                    if (pOnComplete != null)
                        pOnComplete();
                },
                (track, e) =>
                {
                    if (pOnEvent != null)
                        pOnEvent();
                });
        }

        internal void Update()
        {
            mAnim.timeScale = GameProperties.getInstance().getGameSpeed();
        }

        #endregion

        #region Custom Methods

        internal void SetSortingOrder(int pValue)
        {
            // The renderer is looked up on first use and then cached.
            if (mRenderer == null)
                mRenderer = mAnim.GetComponent<MeshRenderer>();

            mRenderer.sortingOrder = pValue;
        }

        #endregion
    }
}
