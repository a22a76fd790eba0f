/*
 * A pooled fire effect. It plays a Spine start animation followed by a loop, and while its
 * duration lasts it damages every targetable living enemy overlapping a fixed rectangle around it,
 * once per attackSpeed seconds. When the duration runs out, it queues the end animation and waits
 * that animation's length before hiding and returning to its pool. The spawner must set
 * gameManager, tapMechanic, damage, duration and attackSpeed, because Update does nothing without
 * a game manager and reads the other fields every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ralderix;
using Spine.Unity;

namespace BraleVex
{
    public class Tap2FireController : MonoBehaviour
    {
        public SkeletonAnimation spineAnimation;
        public MeshRenderer meshRenderer;
        public GameManager gameManager;
        public BigNumberAlpha damage;
        public Pool<Tap2FireController> pool;
        public TapMechanic tapMechanic;
        public float duration;
        public float attackSpeed;
        private float mSecondsElapsed;
        private int mCurrentSkin;
        private float mDelayFree;
        /// <summary>
        /// Each row is one skin's start, loop and end animation names.
        /// </summary>
        private string[][] animName = new string[][]
        {
            new string[]{"fireAstart","fireAloop","fireAend"},
            new string[]{"fireBstart","fireBloop","fireBend"},
        };
        private void Awake()
        {
            // The subscription happens once per instance, which is reused across pool cycles.
            spineAnimation.AnimationState.Complete += AnimationState_Complete;
        }

        /// <summary>
        /// When an end animation completes, this only hides the object. Returning it to the pool is
        /// done by the timer in Update.
        /// </summary>
        private void AnimationState_Complete(Spine.TrackEntry trackEntry)
        {

            for (int i = 0; i < animName.Length; i++)
            {
                if (spineAnimation.AnimationName == animName[i][2])
                {
                    UIHelper.setVisible(transform, false);
                    return;
                }
            }
        }

        public void playFx(Vector2 pPosition, int pSortingOrder)
        {
            transform.localPosition = pPosition;
            meshRenderer.sortingOrder = pSortingOrder;
            // This chooses which row of animName this run plays.
            mCurrentSkin = MathUtils.random(0, 1);
            float scale = MathUtils.random(0.8f, 1f);
            if (MathUtils.randomBoolean())
            {
                transform.localScale = new Vector3(scale, scale, scale);
            }
            else
            {
                transform.localScale = new Vector3(-scale, scale, scale);
            }

            // Clearing the tracks stops any animation left over from the instance's previous use.
            spineAnimation.AnimationState.ClearTracks();
            spineAnimation.AnimationState.SetAnimation(0, animName[mCurrentSkin][0], false);
            spineAnimation.AnimationState.AddAnimation(0, animName[mCurrentSkin][1], true, 0);
            // mDelayFree needs no reset here, because the instance is freed only once that value
            // has counted down to zero or below.
            mSecondsElapsed = 0;
        }

        private void Update()
        {
            if (gameManager)
            {
                // The position is read once at the start of the frame and used for this frame's
                // damage rectangle.
                Vector3 position = transform.localPosition;
                float seconds = GameProperties.getInstance().getGameTimeDelta();
                if (duration > 0)
                {
                    duration -= seconds;
                    // The duration crosses zero only once, so the end animation is queued once.
                    // mDelayFree is set to that animation's length.
                    if (duration <= 0)
                    {
                        mDelayFree = spineAnimation.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(animName[mCurrentSkin][2]).duration;
                        spineAnimation.AnimationState.AddAnimation(0, animName[mCurrentSkin][2], false, 0);
                        
                    }
                }

                if (mDelayFree > 0)
                {
                    mDelayFree -= seconds;
                    
                    if (mDelayFree <= 0)
                    {
                        UIHelper.setVisible(transform, false);
                        pool.free(this);
                    }
                }

                // This is checked after the decrement, so the frame in which the duration reaches
                // zero deals no damage.
                if (duration > 0)
                {
                    mSecondsElapsed += seconds;
                    // At most one tick fires per frame. With attackSpeed set to float.MaxValue,
                    // ticks effectively never happen.
                    if (mSecondsElapsed >= attackSpeed)
                    {
                        mSecondsElapsed -= attackSpeed;
                        Rect aoe = new Rect();
                        // The rectangle is centered on the effect, 2.3 wide and 0.5 tall. At (1,
                        // 0) it spans x from -0.15 to 2.15 and y from -0.25 to 0.25.
                        aoe.x = position.x - 2.3f * 0.5f;
                        aoe.y = position.y - 0.5f * 0.5f;
                        aoe.width = 2.3f;
                        aoe.height = 0.5f;
                        List<GameCharacterController> targets = gameManager.getAliveEnemies();
                        GameCharacterController character = gameManager.getMyTower(GameCharacterType.ALLIES);
                        for (int i = 0; i < targets.Count; i++)
                        {
                            GameCharacterController enemy = targets[i];
                            if (!enemy.canBeTarget(GameCharacterType.ALLIES)) continue;

                            if (enemy.getCollisionRect().Overlaps(aoe))
                            {
                                // Each enemy is hit at most once per tick, but the same enemy is
                                // hit again on every later tick while it overlaps.
                                tapMechanic.dealDamage(enemy, damage);
                            }
                        }
                    }
                }
            }
        }
    }
}
