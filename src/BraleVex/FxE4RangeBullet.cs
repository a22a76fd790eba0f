/*
 * Draws a ranged attack as a sprite stretched from the attacker's fire point to the centre of the
 * target's collision rectangle, then plays it once. On its last frame it spawns the hit effect,
 * runs the damage callback and returns itself to the pool. The target point is captured when the
 * shot starts, so the hit lands there even if the target moves.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
	/// <summary>
	/// Fx E4 bullet
	/// </summary>
	public class FxE4RangeBullet : InGameFx
	{
        public AnimatedSprite animatedSprite;

        private GameCharacterController mTarget;
		private Vector3 mTargetPosition;
		private System.Action mDealDamageCallback;

		public void showFx(GameCharacterController pHero, GameCharacterController pTarget, System.Action pDealDamageCallback)
		{
			mDealDamageCallback = pDealDamageCallback;

			mTarget = pTarget;
			mTargetPosition = (Vector3)mTarget.getCollisionRect().center;
			Vector3 lTargetPosition = new Vector3(mTargetPosition.x, mTargetPosition.y, 0);
			Vector3 lStartPoint = pHero.getAnimationController().getAttackTriggerPoint(pHero);
			Vector3 lFirePoint = new Vector3(lStartPoint.x, lStartPoint.y, 0);

			float lDistance = MathUtils.distance(lFirePoint, lTargetPosition);
			float lAngle = MathUtils.angleDeg(lFirePoint, lTargetPosition);

			const float WIDTH_IMAGE = 1430f;

			// Scales the sprite's length to the distance relative to WIDTH_IMAGE; for example, a
			// 14.3-unit shot gives 14.3 / 1430 * 100 = 1. The x scale is then negated to flip the
			// sprite.
			float lScale = lDistance / WIDTH_IMAGE * 100f;

			transform.localScale = new Vector3(-lScale, 1f, 1f);
            // Centred midway between the two points and rotated to the angle between them, so the
            // stretched sprite spans both ends.
            transform.localPosition = (lFirePoint + lTargetPosition) / 2f;
            transform.localRotation = Quaternion.Euler(0, 0, lAngle);
            animatedSprite.frameChangeListener = onFrameChanged;
            animatedSprite.restart();

            updateZOrder(pHero.getCurrentZOrder() + 10);
        }

        private void onFrameChanged(AnimatedSprite animatedSprite, int pCurrentFrame, int pTotalFrame)
        {            
            // Only the final frame triggers the hit effect, the damage and the release.
            if (pCurrentFrame == pTotalFrame - 1)
            {
                FxE4RangeBulletHit lFxA1BulletHit = InGameFxManager.getInstance().obtainFx<FxE4RangeBulletHit>();
                if (lFxA1BulletHit != null)
                {
                    lFxA1BulletHit.showFx(mTarget, mTargetPosition);
                }
                if (mDealDamageCallback != null)
                {
                    mDealDamageCallback();
                }
                free(0f);                
            }
        }
	}
}
