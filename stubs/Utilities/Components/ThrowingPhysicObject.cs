// Stand-in for Utilities.Components.ThrowingPhysicObject (the maker's general Unity utility library): a
// transform thrown with a starting velocity under a gravity, falling to a ground pHeight below where it
// starts, bouncing a number of times (each hit calls onHitGround), then resting; `stopped` is set once it
// has rested awakeDelay seconds (or Stop is called). Stepped by the PhysicHandler.
using System;
using UnityEngine;
using Utilities.Common;

namespace Utilities.Components
{
    public class ThrowingPhysicObject
    {
        private const float BOUNCE = 0.5f;
        private const float FRICTION = 0.6f;
        private const float MIN_BOUNCE_SPEED = 0.5f;

        // Every caller throws without rotation (sets it false), so nothing here turns the target.
        public bool enableRotation = true;
        // Stops sliding at the first hit of the ground instead of slowing down.
        public bool absoluteFiction;
        public float startDelay;
        public Action onHitGround;
        public float groundPosY { get; private set; }
        public bool stopped { get; private set; } = true;

        private readonly Transform mTarget;
        private readonly float mHeight;
        private readonly Vector2 mStartVelocity;
        private readonly Vector2 mGravity;
        private readonly int mBounces;
        private readonly float mAwakeDelay;

        private Vector2 mVelocity;
        private int mBouncesLeft;
        private float mWait;
        private float mRest;
        private bool mResting;

        public ThrowingPhysicObject(Transform pTarget, float pHeight, Vector2 pVelocity, Vector2 pGravity, int pBounces = 0, float pAwakeDelay = 0f)
        {
            mTarget = pTarget;
            mHeight = pHeight;
            mStartVelocity = pVelocity;
            mGravity = pGravity;
            mBounces = pBounces;
            mAwakeDelay = pAwakeDelay;
        }

        // pSpin: the way it would turn with enableRotation set (see there).
        public void Start(Vector3 pPosition, int pSpin = 0)
        {
            mTarget.position = pPosition;
            groundPosY = pPosition.y - mHeight;
            mVelocity = mStartVelocity;
            mBouncesLeft = mBounces;
            mWait = startDelay;
            mRest = 0f;
            mResting = false;
            stopped = false;
            PhysicHandler.Add(this);
        }

        public void Stop()
        {
            stopped = true;
            PhysicHandler.Remove(this);
        }

        internal void Step(float pDelta)
        {
            if (mTarget == null)
            {
                Stop();
                return;
            }
            if (mWait > 0f)
            {
                mWait -= pDelta;
                return;
            }
            if (mResting)
            {
                mRest += pDelta;
                if (mRest >= mAwakeDelay)
                {
                    Stop();
                }
                return;
            }
            mVelocity += mGravity * pDelta;
            Vector3 tPosition = mTarget.position;
            tPosition.x += mVelocity.x * pDelta;
            tPosition.y += mVelocity.y * pDelta;
            bool tHit = tPosition.y <= groundPosY && mVelocity.y <= 0f;
            if (tHit)
            {
                tPosition.y = groundPosY;
            }
            mTarget.position = tPosition;
            if (tHit)
            {
                HitGround();
            }
            if (mResting && mAwakeDelay <= 0f)
            {
                Stop();
            }
        }

        private void HitGround()
        {
            mVelocity.x = absoluteFiction ? 0f : mVelocity.x * FRICTION;
            mVelocity.y = -mVelocity.y * BOUNCE;
            if (mBouncesLeft <= 0 || mVelocity.y < MIN_BOUNCE_SPEED)
            {
                mVelocity = Vector2.zero;
                mResting = true;
            }
            mBouncesLeft--;
            onHitGround.Raise();
        }
    }
}
