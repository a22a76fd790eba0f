/*
 * Cycles a frame array on a SpriteRenderer from Unity's per-frame Update. Elapsed time
 * accumulates, and one frame advances for each whole secondsPerFrame, wrapping back to frame 0
 * after the last. showFrame is the one place that sets the sprite and calls the listener, and both
 * restart and each advance go through it.
 */
using System;
using UnityEngine;

namespace ralderix
{
    /// <summary>
    /// Shows its frames one after another on spriteRenderer, secondsPerFrame each, looping, and tells
    /// frameChangeListener (sprite, frame, frame count) each time the frame changes.
    /// </summary>
    public class AnimatedSprite : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        public float secondsPerFrame = 0.05f;
        public Action<AnimatedSprite, int, int> frameChangeListener;

        /// <summary>
        /// Serialized so the frames can be set in the Inspector. With the empty default array,
        /// Update returns early and showFrame does nothing.
        /// </summary>
        [SerializeField]
        private Sprite[] mFrames = new Sprite[0];
        private int mCurrentFrame;
        private float mSecondsElapsed;

        public void restart()
        {
            mCurrentFrame = 0;
            mSecondsElapsed = 0;
            showFrame();
        }

        private void Update()
        {
            // A secondsPerFrame of zero or less would never drain mSecondsElapsed in the loop
            // below, so animation stops instead.
            if (mFrames.Length == 0 || secondsPerFrame <= 0)
            {
                return;
            }
            mSecondsElapsed += Time.deltaTime;
            // Catches up after a long frame: at 0.05 s per frame, a 0.12 s delta advances two
            // frames and carries 0.02 s over. The isActiveAndEnabled check ends the loop if a
            // listener disables this component.
            while (mSecondsElapsed >= secondsPerFrame && isActiveAndEnabled)
            {
                mSecondsElapsed -= secondsPerFrame;
                mCurrentFrame = (mCurrentFrame + 1) % mFrames.Length;
                showFrame();
            }
        }

        private void showFrame()
        {
            if (mFrames.Length == 0)
            {
                return;
            }
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = mFrames[mCurrentFrame];
            }
            if (frameChangeListener != null)
            {
                frameChangeListener(this, mCurrentFrame, mFrames.Length);
            }
        }
    }
}
