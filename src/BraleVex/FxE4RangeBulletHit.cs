/*
 * Plays the ranged hit animation once at a given point with a random 0 to 360 degree rotation,
 * sorted above the target. It returns to the pool on its last frame.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
	/// <summary>
	/// Effect E4 hit
	/// </summary>
	public class FxE4RangeBulletHit : InGameFx
	{

        public AnimatedSprite animatedSprite;

		public void showFx(GameCharacterController pTarget, Vector3 pPosition)
		{
			transform.localPosition = pPosition;
            transform.localRotation = Quaternion.Euler(0f, 0f, MathUtils.random(0, 360));
            animatedSprite.frameChangeListener = onFrameChanged;
            animatedSprite.restart();

            updateZOrder(pTarget.getCurrentZOrder() + 10);
        }

        private void onFrameChanged(AnimatedSprite animatedSprite, int pCurrentFrame, int pTotalFrame)
        {
            // Released on the final frame rather than after a fixed time, so its lifetime follows
            // the animation length.
            if (pCurrentFrame == pTotalFrame - 1)
            {
                free(0f);                
            }
        }
    }
}
