/*
 * Presents and resolves attacks for a third tap mode. A normal attack queues the enemy and drops a
 * pooled projectile from 10 units above it. When the tween ends, the oldest queued enemy is
 * popped, shown a hit effect and damaged if it is still targetable. Specials spawn pooled ultimate
 * sweeps that can chain through spawnUltimate. With no valid target and no special, a hit effect
 * plays at the pointer and the method returns false. Hit effects return to their pool on their
 * last frame through a frame listener.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class Tap3Controller : TapMechanicController
    {
        public AnimatedSprite tap3Fx;
        public AnimatedSprite tap3FxHit;
        public Tap3UltimateController tap3UltiFx;
        private Pool<AnimatedSprite> mTap3FxPool;
        private Pool<AnimatedSprite> mTap3FxHitPool;
        private Pool<Tap3UltimateController> mTap3UltiFxPool;
        /// <summary>
        /// This is a first-in, first-out queue: each normal attack adds one enemy and each finished
        /// tween removes the oldest.
        /// </summary>
        private List<GameCharacterController> mNormalTargets;


        protected override void init()
        {
            mTap3FxPool = Pool<AnimatedSprite>.create((pool) =>
            {
                AnimatedSprite sprite = UIHelper.instantiate(tap3Fx, getEffectParent());
                // The projectile animates at 0.025 s per frame, twice as fast as the hit effect's
                // 0.05 s.
                sprite.spriteRenderer.sortingOrder = 10000;
                sprite.secondsPerFrame = 0.025f;
                return sprite;
            });
            mTap3FxHitPool = Pool<AnimatedSprite>.create((pool) =>
            {
                AnimatedSprite sprite = UIHelper.instantiate(tap3FxHit, getEffectParent());
                sprite.spriteRenderer.sortingOrder = 10000;
                sprite.secondsPerFrame = 0.05f;
                sprite.frameChangeListener = tap3FxHitFrameChange;
                return sprite;
            });
            mTap3UltiFxPool = Pool<Tap3UltimateController>.create((pool) =>
            {
                Tap3UltimateController c = UIHelper.instantiate(tap3UltiFx, getEffectParent());
                return c;
            });
            mNormalTargets = new List<GameCharacterController>();
            mTapMechanic = new Tap3Mechanic(this);
        }

        private void tap3FxHitFrameChange(AnimatedSprite pAnimSrite, int pCurrentFrame, int pTotalFrame)
        {
            // Frames are counted from zero, so the last one is pTotalFrame - 1, where the hit
            // effect frees and hides itself.
            if (pCurrentFrame == pTotalFrame - 1)
            {
                mTap3FxHitPool.free(pAnimSrite);
                UIHelper.setVisible(pAnimSrite, false);
            }
        }

        public void spawnUltimate(float pAddition)
        {
            Tap3UltimateController t = mTap3UltiFxPool.obtain();
            UIHelper.setVisible(t, true);
            GameCharacterController c = mGameManager.getMyTower(GameCharacterType.ALLIES);
            // The sweep starts 5 units left of the tower at a fixed y of -0.5. For a tower at x =
            // 3, that is (-2, -0.5, 0).
            Vector3 position = new Vector3(c.transform.localPosition.x - 5, -0.5f, 0);
            t.transform.localPosition = position;
            t.gameManager = mGameManager;
            // The damage is computed once per sweep and copied onto it.
            t.damage = mTapMechanic.calcUltimateDamage();
            t.tapUltiFxPool = mTap3UltiFxPool;
            t.startFx(this, mTapMechanic, pAddition);
        }
        public bool dealAttack(GameCharacterController pEnemy, Vector2 pPointerPosition, bool pSpecial)
        {
            playAttackAnimation();
            GameCharacterController enemy = pEnemy;
            // && binds tighter than ||, so a special goes ahead even when the enemy is null or
            // untargetable.
            if (enemy && enemy.canBeTarget(GameCharacterType.ALLIES) || pSpecial)
            {
                if (pSpecial)
                {
                    // This attribute value becomes the sweep's count of further sweeps, which
                    // Tap3UltimateController decrements.
                    spawnUltimate(mTapMechanic.GetAttributeValue(158));
                }
                else
                {
                    mNormalTargets.Add(enemy);
                    Vector2 hitPos = enemy.getTouchRect().center;
                    Vector3 firePos = new Vector3(hitPos.x, hitPos.y, 0);
                    // The projectile starts 10 above the hit point and tweens down to 2.5 above it
                    // in 0.15 s.
                    Vector3 startPos = firePos + new Vector3(0, 10, 0);
                    AnimatedSprite animSprite = mTap3FxPool.obtain();
                    UIHelper.setVisible(animSprite, true);
                    animSprite.restart(); ;
                    animSprite.transform.localPosition = startPos;
                    LeanTween.moveLocalY(animSprite.gameObject, firePos.y + 2.5f, 0.15f).setOnComplete(() =>
                    {
                        // The oldest queued enemy is damaged, not necessarily the one captured by
                        // this lambda.
                        GameCharacterController enemy2 = popTarget(mNormalTargets);
                        if (enemy2 != null)
                        {
                            enemy = enemy2;
                            hitPos = enemy.getTouchRect().center;
                            AnimatedSprite animSprite2 = mTap3FxHitPool.obtain();
                            UIHelper.setVisible(animSprite2, true);
                            animSprite2.transform.localPosition = hitPos;
                            animSprite2.restart();
                            // This is checked again because the enemy may have become untargetable
                            // during the 0.15 s flight. It also requires the tower to exist.
                            if (enemy.canBeTarget(GameCharacterType.ALLIES) && mGameManager.getMyTower(GameCharacterType.ALLIES))
                            {
                                mTapMechanic.dealDamage(enemy, mTapMechanic.calcNormalDamage(), 164);
                            }
                        }
                        // The projectile is freed whether or not a target was left.
                        mTap3FxPool.free(animSprite);
                        UIHelper.setVisible(animSprite, false);
                    });
                }
                return true;
            }
            // Without a valid target on a normal attack, only a hit effect plays at the pointer.
            AnimatedSprite animSprite1 = mTap3FxHitPool.obtain();
            UIHelper.setVisible(animSprite1, true);
            animSprite1.transform.localPosition = new Vector3(pPointerPosition.x, pPointerPosition.y, 0);
            animSprite1.restart();
            return false;
        }

        /// <summary>
        /// This removes and returns the first element, or returns null when the list is empty.
        /// </summary>
        private GameCharacterController popTarget(List<GameCharacterController> pTargets)
        {
            GameCharacterController ret = null;
            if (pTargets.Count > 0)
            {
                ret = pTargets[0];
                pTargets.RemoveAt(0);
            }
            return ret;
        }
    }
}
