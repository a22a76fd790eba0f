/*
 * Drives a Spine character's looping run and one-shot tap animations, keeps its playback speed
 * tied to the global game speed, and sets its draw order through the renderer on the animation's
 * object.
 */
using System;
using UnityEngine;
using Spine.Unity;
using Spine;
using BraleVex;
using Utilities.Common;

namespace BraleVex
{
    public class Courier : MonoBehaviour
    {
        public Transform spawnEggPoint;
        public SkeletonAnimation animation;

        [SpineAnimation]
        public string runAnimation = "run";

        [SpineAnimation]
        public string tapAnimation = "tap";

        private MeshRenderer mRenderer;

        void Start()
        {

        }

        void Update()
        {
            // Read every frame, so a change in game speed takes effect at once without callers
            // having to notify the courier.
            animation.timeScale = GameProperties.getInstance().getGameSpeed();
        }

        internal void Move()
        {
            animation.Play(runAnimation, true, null, null);
        }

        internal void Hit(Action pOnFinish)
        {
            animation.Play(tapAnimation, false, (TrackEntry track) =>
            {
                pOnFinish?.Invoke();
            }, null);
        }

        internal void SetSortingOrder(int pValue)
        {
            if (mRenderer == null)
            {
                // Fetched on the first call and cached after that, so animation must be assigned
                // before the first call.
                mRenderer = animation.GetComponent<MeshRenderer>();
            }
            mRenderer.sortingOrder = pValue;
        }
    }
}
