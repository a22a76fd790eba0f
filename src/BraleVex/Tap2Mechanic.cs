/*
 * Drag-style tap mode. While the pointer is held, each update moves the trail to the tracked
 * pointer and lays fire along the path in steps once the pointer has moved at least 1.5 units. At
 * full energy it fires the special at the pointer and drains energy. Auto tap simulates a held
 * pointer circling an ellipse to the right of the allied tower, adding a synthetic point and
 * calling the base press and release handlers. drainEnergy overrides the drain time with the time
 * the reduce rate needs to empty a full bar.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{
    public class Tap2Mechanic : TapMechanic
    {
        private Tap2Controller mController;
        /// <summary>
        /// A value of -1 means no auto-tap point is active. The field starts at 0, so the first
        /// auto update takes the release branch.
        /// </summary>
        private int mPointId;
        /// <summary>
        /// This is advanced only when fire is laid, so several short moves add up until they reach
        /// the gap.
        /// </summary>
        private Vector2 mLastPosition;
        /// <summary>
        /// r accumulates the angle, in degrees, that is passed to cosDeg and sinDeg.
        /// </summary>
        private float r;
        public Tap2Mechanic(Tap2Controller pController)
        {
            mController = pController;
        }

        protected override void onPointerDown(TapPoint pPointerPosition)
        {
            base.onPointerDown(pPointerPosition);
            mPointId = pPointerPosition.id;
            mLastPosition = pPointerPosition.position;
        }

        protected override void onUpdate(float pSecondsElapsed)
        {
            base.onUpdate(pSecondsElapsed);
            if (mIsDown)
            {
                TapPoint tap = getActivePointById(mPointId);
                mController.onMove(tap.position);
                // Example: from (0, 0) to (3.2, 0), dist = 3.2, so num = 3 and the step is about
                // 1.07. Fire lands at x = 0, 1.07 and 2.13; the endpoint is reached on a later
                // segment.
                if (generateFire(mLastPosition, tap.position))
                {
                    mLastPosition = tap.position;
                }

                // This is checked every frame while held, so the special fires as soon as energy
                // fills mid-drag.
                if (isMaxEnergy())
                {
                    dealSpecialAttack(tap);
                    drainEnergy();
                }
            }
        }

        protected override void drainEnergy()
        {
            base.drainEnergy();
            // Example: a maximum of 100 with a reduce rate of -20 per second gives abs(-5) = 5 s.
            mTotalDrainSeconds = MathUtils.abs(mMaxEnergy / mEnergyReducePersecond);
        }

        protected override bool dealNormalAttack(TapPoint pPointerPosition)
        {
            return mController.dealAttack(pPointerPosition.position, false);
        }

        protected override bool dealSpecialAttack(TapPoint pPointerPosition)
        {
            bool ret = mController.dealAttack(pPointerPosition.position, true);
            if (ret) RGame.raiseEvent(new UseSpecialAttackEvent());
            return ret;
        }

        protected override void onAutoTapUpdated(float pSecondsElapsed)
        {
            base.onAutoTapUpdated(pSecondsElapsed);
            if (mPointId < 0)
            {
                r = 0;
                // The angle restarts at 0, so each new synthetic hold begins on the same side of
                // the ellipse.
                TapPoint tap = new TapPoint() { id = 1102, position = calcAutoTapMovingPoint(0) };
                mAutoTapPoints.Add(tap);
                handlePointerDown();
            }
            else
            {
                if (mAutoTapPoints.Count > 0)
                {
                    TapPoint tap = mAutoTapPoints[0];
                    // This moves the synthetic point along the ellipse by the elapsed time and
                    // keeps its id.
                    mAutoTapPoints[0] = new TapPoint() { id = tap.id, position = calcAutoTapMovingPoint(pSecondsElapsed) };
                }
                else
                {
                    mAutoTapPoints.Clear();
                    // With no points left, the tracked id is cleared and the base release runs.
                    mPointId = -1;
                    handlePointerUp();
                }
            }
        }

        private Vector3 calcAutoTapMovingPoint(float pSecondsElapsed)
        {
            // The angle advances 200 degrees per second, so one lap takes 1.8 s.
            r += 200 * pSecondsElapsed;
            Vector3 viewPoint = Vector3.zero;
            GameCharacterController character = mGameManager.getMyTower(GameCharacterType.ALLIES);
            if (character)
            {
                viewPoint = character.transform.position;
            }
            // The ellipse is centered 6 units right of the tower, with half-widths 3 and 1.5. At r
            // = 90 the point is the tower position plus (6, 1.5).
            viewPoint += new Vector3(6f, 0, 0);
            float radius = 3f;
            viewPoint += new Vector3(radius * MathUtils.cosDeg(r), 1.5f * MathUtils.sinDeg(r));
            return viewPoint;
        }

        private bool generateFire(Vector2 p1, Vector2 p2)
        {
            float gap = 1.5f;
            float dist = MathUtils.distance(p1, p2);
            if (dist >= gap)
            {
                // The +1 makes every full gap get at least one fire, and the step length is never
                // more than the gap.
                int num = (int)(dist / gap) + 1;
                float diff_x = (p2.x - p1.x) / num;
                float diff_y = (p2.y - p1.y) / num;
                Vector2 pos = p1;
                for (int i = 0; i < num; i++)
                {
                    dealNormalAttack(new TapPoint() { id = mPointId, position = pos });
                    pos = pos + new Vector2(diff_x, diff_y);
                }
                return true;
            }
            return false;
        }
    }
}
