/*
 * A swipe mechanic. While one pointer is held, its path is sampled into segments, and each enemy
 * whose touch rectangle a segment crosses or touches takes the normal damage fixed at press time
 * and adds 10 energy. When energy is full during a hold, it asks the controller for an ultimate
 * effect and then drains the meter. With auto tap on and no pointer held, it creates a moving
 * dummy pointer that homes on the nearest enemy and feeds it through the base class's auto tap
 * list, so the same swipe logic applies. mPointerId is -1 when no pointer is followed.
 */
using System.Collections.Generic;
using UnityEngine;
using ralderix;

namespace BraleVex
{
    class Tap4Mechanic : TapMechanic
    {
        private int mPointerId = -1;
        private Tap4Controller mController;
        private TapPoint mLastHoldPosition;
        /// <summary>
        /// Path points not yet tested. checkSwipeCollision keeps only the last point, so the next
        /// segment starts where the previous one ended.
        /// </summary>
        private List<Vector2> mSingleSwipe = new List<Vector2>();
        private GameCharacterController mKing;
        private BigNumberAlpha mDamage;
        private List<GameCharacterController> mEnemies = new List<GameCharacterController>();
        private Vector3 mAutoTapPointerPosition = Vector3.zero;
        private GameCharacterController mAutoTapCurrentTarget;
        private bool mAutoTapTargetFound;
        private float mAutoTapVx;
        private float mAutoTapVy;
        private float mMoveSecondsElapsed;
        private float mTotalMovingTime;

        public Tap4Mechanic(Tap4Controller pController)
        {
            mController = pController;
        }

        protected override void onUpdate(float pSecondsElapsed)
        {
            base.onUpdate(pSecondsElapsed);

            if (mIsDown)
            {
                TapPoint point = getActivePointById(mPointerId);
                mController.onMove(point.position);
 
                // A new sample is taken only after the pointer moves at least 0.1 units, so
                // collisions are tested on segments rather than every frame.
                if (MathUtils.distance(point.position, mLastHoldPosition.position) >= 0.1f)
                {
                    mLastHoldPosition = point;
                    mSingleSwipe.Add(mLastHoldPosition.position);
                    checkSwipeCollision(mSingleSwipe, mKing, mDamage);
                }

                // drainEnergy also clears mIsDown and the point lists, which ends the current
                // swipe.
                if (isMaxEnergy())
                {
                    if (dealSpecialAttack(mLastHoldPosition))
                    {
                        drainEnergy();
                    }
                }
            }
        }

        protected override void onPointerDown(TapPoint pPointerPosition)
        {
            base.onPointerDown(pPointerPosition);
            // Only the first pointer down starts a swipe. Damage is calculated once here and
            // reused for every hit in that swipe.
            if (mPointerId < 0)
            {
                mLastHoldPosition = pPointerPosition;
                mPointerId = mLastHoldPosition.id;
                mSingleSwipe.Clear();
                mSingleSwipe.Add(mLastHoldPosition.position);
                mKing = mGameManager.getMyTower(GameCharacterType.ALLIES);
                mKing.getAttackController();
                mDamage = calcNormalDamage();
            }
        }

        protected override void onPointerUp()
        {
            mPointerId = -1;
            base.onPointerUp();
        }

        private void checkSwipeCollision(List<Vector2> pLines, GameCharacterController pKing, BigNumberAlpha pDamage)
        {
            int size = pLines.Count;
            if (size > 1)
            {
                List<GameCharacterController> enemies = mGameManager.getAliveEnemies();
                int num = enemies.Count;
                mEnemies.Clear();
                for (int i = 0; i < num; i++)
                {
                    mEnemies.Add(enemies[i]);
                }

                for (int i = 0; i < size - 1; i++)
                {
                    Vector2 line1 = pLines[i];
                    Vector2 line2 = pLines[i + 1];
                    for (int j = num - 1; j >= 0; j--)
                    {
                        GameCharacterController enemy = mEnemies[j];
                        if (enemy.canBeTarget(GameCharacterType.ALLIES))
                        {
                            Rect enemyRect = enemy.getTouchRect();
                            // A segment counts as a hit if it crosses the rectangle or either end
                            // lies inside it, which catches short segments wholly inside a
                            // rectangle.
                            if (MathUtils.checkLineIntersect(line1, line2, enemyRect) || enemyRect.Contains(line1) || enemyRect.Contains(line2))
                            {
                                dealDamage(enemy, pDamage);
                                mEnemies.RemoveAt(j);
                                setEnergy(getCurrentEnergy() + 10);
                            }
                        }
                    }
                }
                // Keeps only the last point. With points [a, b, c], RemoveRange(0, 2) leaves [c].
                pLines.RemoveRange(0, size - 1);
            }
        }

        protected override bool dealNormalAttack(TapPoint pPointerPosition)
        {
            return true;
        }

        protected override bool dealSpecialAttack(TapPoint pPointerPosition)
        {
            bool success = mController.dealAttack(pPointerPosition.position, true);
            if (success)
            {
                RGame.raiseEvent(new UseSpecialAttackEvent());
            }
            return success;
        }

        protected override void onAutoTapUpdated(float pSecondsElapsed)
        {
            base.onAutoTapUpdated(pSecondsElapsed);

            if (mPointerId < 0)
            {
                // A zero time step only picks a target and a start position. The dummy point with
                // id 1102 is then pressed through handlePointerDown, which reaches onPointerDown
                // and sets mPointerId to 1102.
                Vector2 vector = calcAutoTapMovingPoint(0);
                if (mAutoTapCurrentTarget != null)
                {
                    TapPoint dummyTap = new TapPoint();
                    dummyTap.id = 1102;
                    dummyTap.position = vector;
                    mAutoTapPoints.Add(dummyTap);
                    handlePointerDown();
                }
            }
            else
            {
                // While the dummy pointer is held, its single point is replaced each frame with
                // the advanced position. getActivePointById finds it by id in mAutoTapPoints.
                if (mAutoTapPoints.Count > 0 && mAutoTapCurrentTarget != null)
                {
                    TapPoint dummyTap = mAutoTapPoints[0];
                    Vector2 vector = calcAutoTapMovingPoint(pSecondsElapsed);
                    mAutoTapPoints[0] = new TapPoint()
                    {
                        id = dummyTap.id,
                        position = vector,
                    };
                }
                else
                {
                    // Once the move ends or no target remains, the dummy pointer is released, and
                    // the next update starts a new approach.
                    mAutoTapPoints.Clear();
                    mPointerId = -1;
                    handlePointerUp();
                }
            }
        }

        private Vector3 calcAutoTapMovingPoint(float pSecondsElapsed)
        {
            if (mAutoTapCurrentTarget != null
                        && mAutoTapCurrentTarget.canBeTarget(GameCharacterType.ALLIES))
            {
                mAutoTapPointerPosition += new Vector3(mAutoTapVx * pSecondsElapsed, mAutoTapVy * pSecondsElapsed);
                mMoveSecondsElapsed += pSecondsElapsed;
                if (mMoveSecondsElapsed >= mTotalMovingTime)
                {
                    mAutoTapCurrentTarget = null;
                }
            }
            else
            {
                mAutoTapCurrentTarget = getNearestEnemy(mAutoTapPointerPosition);
                bool firstTime = mAutoTapTargetFound == false;
                mAutoTapTargetFound = mAutoTapCurrentTarget != null;
                if (mAutoTapTargetFound)
                {
                    Vector3 targetPosition = mAutoTapCurrentTarget.transform.localPosition;
                    // After a search that found no target, the pointer starts one unit left of and
                    // below the new target. Otherwise it continues from where it is, giving a
                    // chain of strokes between enemies.
                    mAutoTapPointerPosition = firstTime ? targetPosition - new Vector3(1, 1) : mAutoTapPointerPosition;
                    float vx = targetPosition.x - mAutoTapPointerPosition.x;
                    float vy = targetPosition.y - mAutoTapPointerPosition.y;
                    float degree = MathUtils.atanRad(vy, vx);
                    int speed = 75;
                    mAutoTapVx = speed * MathUtils.cosRad(degree);
                    mAutoTapVy = speed * MathUtils.sinRad(degree);
                    mMoveSecondsElapsed = 0;
                    // Travel time is the distance along one axis divided by the speed on that
                    // axis, stretched by 1.85 so the stroke overshoots, and capped at 1.75 s. For
                    // example, an offset of 1 on x with an x speed of about 53 (75 at 45 degrees)
                    // gives about 0.019 s, or 0.035 s after stretching.
                    mTotalMovingTime = MathUtils.abs(mAutoTapVx != 0 ? vx / mAutoTapVx : vy / mAutoTapVy);
                    mTotalMovingTime *= 1.85f;
                    if (mTotalMovingTime > 1.75f)
                    {
                        mTotalMovingTime = 1.75f;
                    }
                }
            }
            return mAutoTapPointerPosition;
        }
    }
}
