/*
 * Moves the transform at a constant velocity for a set time toward a stored target, stepped by an
 * external onManagedUpdate. moveToTarget splits the requested speed into x and y parts, halving y,
 * and derives the total travel time. Each update advances by velocity times elapsed time until
 * that time is used up; the final step then snaps to the target and stops. The component enables
 * itself when a velocity is set and disables itself when stopped.
 */
using UnityEngine;
using ralderix;
namespace BraleVex
{
    public class MovementController : MonoBehaviour
    {
        //temporary
        private float mAceleration;
        private Vector2 mVelocity;

        private float mMoveSecondsElapsed;
        private float mTotalMovingTime;
        private Vector3 mTargetPosition;

        public MovementController setVelocity(float pVelocityX, float pVelocityY)
        {
            // Setting any velocity, including zero, enables the component.
            enabled = true;
            mVelocity.Set(pVelocityX, pVelocityY);
            return this;
        }

        public bool isMoving()
        {
            return mVelocity.x != 0 || mVelocity.y != 0;
        }

        public Vector2 getVelocity()
        {
            return mVelocity;
        }

        public void onManagedUpdate(float pSecondsElapsed)
        {
            if (isMoving())
            {
                float pSpeed = pSecondsElapsed;
                mMoveSecondsElapsed += pSpeed;
                float dv = mVelocity.x * pSpeed;
                float dh = mVelocity.y * pSpeed;
                Vector3 targetPosition = transform.position + new Vector3(dv, dh);
                // Once the travel time is used up, the position jumps to the stored target instead
                // of taking the last velocity step.
                if (mMoveSecondsElapsed >= mTotalMovingTime)
                {
                    transform.position = mTargetPosition;
                    stopMoving();
                    return;
                }
                transform.position = targetPosition;
            }
            else
            {
                // A zero velocity also goes through stopMoving, so the component disables itself.
                stopMoving();
            }
        }
        public float moveToTarget(Vector3 pTargetPosition, float pVelocity)
        {
            mTargetPosition = pTargetPosition;
            Vector3 position = transform.position;
            // Already at the target: snap, stop and report zero travel time.
            if (position.x.approximately(pTargetPosition.x) && position.y.approximately(pTargetPosition.y))
            {
                transform.position = pTargetPosition;
                stopMoving();
                return 0;
            }
            float dv = pTargetPosition.x - position.x;
            float dh = pTargetPosition.y - position.y;
            float tan = MathUtils.atanRad(dh, dv);
            float vX = pVelocity * MathUtils.cosRad(tan);
            // The vertical part is halved, so vertical travel is slower than horizontal at the
            // same speed.
            float vY = pVelocity * MathUtils.sinRad(tan) * 0.5f;
            mMoveSecondsElapsed = 0;
            // Time comes from the x distance unless vX is zero, e.g. dv 3 and vX 3 give 1 s.
            mTotalMovingTime = MathUtils.abs(vX != 0 ? dv / vX : dh/ vY);
            setVelocity(vX, vY);
            return mTotalMovingTime;
        }

        public void stopMoving()
        {
            setVelocity(0, 0);
            // Must follow setVelocity, which turns enabled back on.
            enabled = false;
        }
    }
}
