/*
 * A pooled effect that lives for duration seconds of game time. It moves toward the nearest
 * targetable enemy and, at a fixed interval, hits every enemy overlapping an ellipse around it.
 * Each hit enemy is then skipped for 0.25 s. The public fields and startFx must be set before
 * Update runs, and the effect returns itself to pool when its time ends. It does nothing while
 * there is no game manager or allied tower.
 */
using UnityEngine;
using System.Collections.Generic;
using ralderix;

namespace BraleVex
{

    public class Tap4UltimateController : MonoBehaviour
    {
        public Renderer[] renderers;
        public MovementController movementController;
        public GameManager gameManager;
        public Pool<Tap4UltimateController> pool;
        public BigNumberAlpha damage;
        public float duration;

        private float mSecondsElapsed;
        private GameCharacterController mCurrentTarget;
        private bool mMove;
        private TapMechanic mTapMechanic;
        private float mAttackSpeed;

        public void startFx(TapMechanic pTapMechanic, int pZIndex)
        {
            mTapMechanic = pTapMechanic;
            updateZOrder(pZIndex);
            mCurrentTarget = null;
            mMove = false;
            // Attribute 97 is a rate turned into seconds between pulses: 4 gives 0.25 s. Zero or a
            // negative value gives float.MaxValue, so no pulse fires.
            float attackSpeed = mTapMechanic.GetAttributeValue(97);
            if (attackSpeed > 0)
            {
                mAttackSpeed = 1f / attackSpeed;
            }
            else
            {
                mAttackSpeed = float.MaxValue;
            }
            // Cleared because a reused instance may still hold entries from its previous run.
            mGetHitTargets.Clear();
            mGetHitTargetsInterval.Clear();
        }

        /// <summary>
        /// Parallel lists: entry i of the second is the remaining cooldown of enemy i in the first.
        /// Both must be added to and removed from together.
        /// </summary>
        private List<GameCharacterController> mGetHitTargets = new List<GameCharacterController>();
        private List<float> mGetHitTargetsInterval = new List<float>();

        void Update()
        {
            if (gameManager && gameManager.getMyTower(GameCharacterType.ALLIES) != null)
            {
                float gameTimeDelta = GameProperties.getInstance().getGameTimeDelta();

                if (duration > 0)
                {
                    duration -= gameTimeDelta;
                    // After freeing itself, the effect skips the rest of this frame because the
                    // next duration check fails.
                    if (duration <= 0)
                    {
                        UIHelper.setVisible(transform, false);
                        pool.free(this);
                    }
                }
                if (duration > 0)
                {
                    // Walked backwards so that RemoveAt does not skip entries.
                    for (int i = mGetHitTargets.Count - 1; i >= 0; i--)
                    {
                        float interval = mGetHitTargetsInterval[i];
                        interval -= gameTimeDelta;
                        if (interval <= 0)
                        {
                            mGetHitTargets.RemoveAt(i);
                            mGetHitTargetsInterval.RemoveAt(i);
                        }
                        else
                        {
                            mGetHitTargetsInterval[i] = interval;
                        }
                    }

                    mSecondsElapsed += gameTimeDelta;
                    // At most one pulse per frame. The interval is subtracted rather than reset,
                    // so leftover time carries over to the next pulse.
                    if (mSecondsElapsed >= mAttackSpeed)
                    {
                        mSecondsElapsed -= mAttackSpeed;

                        GameCharacterController allies = gameManager.getMyTower(GameCharacterType.ALLIES);
                        Vector3 center = transform.localPosition;
                        Vector2 ellipseRange = LogicGeneral.getEllipseRange(mTapMechanic.GetAttributeValue(92));
                        List<GameCharacterController> targets = gameManager.getAliveEnemies();
                        int count = targets.Count;
                        for (int i = 0; i < count; i++)
                        {
                            GameCharacterController target = targets[i];
                            if (target.canBeTarget(GameCharacterType.ALLIES))
                            {
                                if (!mGetHitTargets.Contains(target))
                                {
                                    if (MathUtils.intersectOrOverlapEllipseRectangle(
                                        center, ellipseRange.x, ellipseRange.y, target.getCollisionRect(),
                                        0, 360, true, false))
                                    {
                                        BigNumberAlpha damage2 = damage;
                                        // Passing 165 lets dealDamage try to poison a surviving
                                        // target.
                                        mTapMechanic.dealDamage(target, damage2, 165);
                                        mGetHitTargets.Add(target);
                                        mGetHitTargetsInterval.Add(0.25f);
                                    }
                                }
                            }
                        }
                    }

                    // A new target is chosen only when the current one is gone or can't be
                    // targeted. If the new target is within 0.1 units, the effect stays still.
                    if (mCurrentTarget == null || !mCurrentTarget.canBeTarget(GameCharacterType.ALLIES))
                    {
                        mMove = false;
                        Vector3 position = transform.localPosition;
                        mCurrentTarget = gameManager.getNearestEnemyOf(GameCharacterType.ALLIES, position);
                        if (mCurrentTarget != null)
                        {
                            Vector3 targetPosition = mCurrentTarget.transform.localPosition;
                            if (MathUtils.distance(position, targetPosition) > 0.1f)
                            {
                                mMove = true;
                            }
                        }
                    }
                    if (mMove)
                    {
                        movementController.moveToTarget(mCurrentTarget.transform.position, mTapMechanic.GetAttributeValue(147));

                        int zIndex = ZOrderController.calcZOrder(transform.localPosition);
                        updateZOrder(zIndex);
                    }

                    // The movement controller is advanced every frame while the effect is alive.
                    movementController.onManagedUpdate(gameTimeDelta);
                }
            }
        }

        private void updateZOrder(int pZIndex)
        {
            // Renderers get consecutive orders starting at pZIndex, so their stacking relative to
            // each other stays fixed.
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sortingOrder = pZIndex + i;
            }
        }

    }

}
