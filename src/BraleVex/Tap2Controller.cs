/*
 * Spawns the visuals and damage for the drag-style tap mode run by Tap2Mechanic. init builds two
 * pools whose factories instantiate prefabs under the effect parent and give each instance its
 * pool, so instances can free themselves. It also creates a hidden pointer trail and installs the
 * mechanic. dealAttack either places a pooled fire effect, which then deals timed area damage on
 * its own, or for a special plays a pooled explosion and immediately damages every targetable
 * living enemy overlapping an ellipse. onMove shows the trail and moves it to the pointer.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class Tap2Controller : TapMechanicController
    {
        public Tap2FireController tap2FxFire;
        public Tap2UltimateExplosion tap2UltimateExplosion;
        public TrailRenderer mouseTrail;
        private Pool<Tap2FireController> mTap2FxFirePool;
        private Pool<Tap2UltimateExplosion> mTap2UltimateExplosionPool;
        private Tap2Mechanic mTap2Mechanic;
        private TrailRenderer mMouseTrail;

        protected override void init()
        {
            // The lambda reads mTap2FxFirePool when it runs, not when it is created, so it sees
            // the field's value at that time.
            mTap2FxFirePool = Pool<Tap2FireController>.create((pool) =>
            {
                Tap2FireController tap2FireController = UIHelper.instantiate<Tap2FireController>(tap2FxFire,getEffectParent());
                tap2FireController.pool = mTap2FxFirePool;
                return tap2FireController;
            });
            mTap2UltimateExplosionPool = Pool<Tap2UltimateExplosion>.create((pool) =>
            {
                Tap2UltimateExplosion e = UIHelper.instantiate<Tap2UltimateExplosion>(tap2UltimateExplosion, getEffectParent());
                e.pool = mTap2UltimateExplosionPool;
                return e;
            });
            mMouseTrail = UIHelper.instantiate(mouseTrail, getEffectParent());
            UIHelper.setVisible(mMouseTrail, false);
            // Both the shared base field and the typed field refer to the same mechanic instance.
            mTapMechanic = mTap2Mechanic = new Tap2Mechanic(this);
        }

        public bool dealAttack(Vector2 pPointerPosition, bool pSpecial)
        {
            // The attack animation plays for both normal and special attacks.
            playAttackAnimation();
            if (pSpecial)
            {
                Vector2 position = getFxPoint(pPointerPosition);
                Tap2UltimateExplosion fx = mTap2UltimateExplosionPool.obtain();
                UIHelper.setVisible(fx, true);
                // This randomly mirrors the explosion horizontally.
                fx.transform.localScale = new Vector3(MathUtils.randomBoolean() ? 1 : -1, 1, 1);
                fx.transform.localPosition = position;
                // The argument is the countdown after which the explosion hides itself and returns
                // to its pool.
                fx.playFx(2);
                List<GameCharacterController> targets = mGameManager.getAliveEnemies();
                // The x and y of this range are the horizontal and vertical extents passed to the
                // ellipse–rectangle test below.
                Vector2 ulti_range = LogicGeneral.getEllipseRange(4);
                GameCharacterController character = mGameManager.getMyTower(GameCharacterType.ALLIES);
                // The damage is computed once and applied equally to every enemy inside the
                // ellipse.
                BigNumberAlpha ulti_damage = mTapMechanic.calcUltimateDamage();
                for (int i = 0; i < targets.Count; i++)
                {
                    GameCharacterController enemy = targets[i];
                    if (!enemy.canBeTarget(GameCharacterType.ALLIES)) continue;

                    if (MathUtils.intersectOrOverlapEllipseRectangle(position, ulti_range.x, ulti_range.y, enemy.getCollisionRect()))
                    {
                        // Each enemy in range is hit once, immediately. No further damage comes
                        // from the explosion object.
                        mTapMechanic.dealDamage(enemy, ulti_damage, 163);
                    }
                }
            }
            else
            {
                GameCharacterController character = mGameManager.getMyTower(GameCharacterType.ALLIES);
                {
                    Tap2FireController fx = mTap2FxFirePool.obtain();
                    UIHelper.setVisible(fx,true);
                    Vector2 position = getFxPoint(pPointerPosition);
                    fx.gameManager = mGameManager;
                    fx.tapMechanic = mTapMechanic;
                    // These values are copied at spawn, so later stat changes do not affect fire
                    // already on the field.
                    fx.damage = mTapMechanic.calcNormalDamage();
                    fx.duration = mTapMechanic.GetAttributeValue(95);
                    float attack_speed = mTapMechanic.GetAttributeValue(96);
                    // This converts the attack speed into seconds between damage ticks: 4 gives
                    // 0.25 s. Zero or less gives float.MaxValue.
                    float seconds_per_turn = float.MaxValue;
                    if (attack_speed > 0)
                        seconds_per_turn = 1 / attack_speed;
                    fx.attackSpeed = seconds_per_turn;
                    // The sorting order is computed from a point 0.2 below the effect.
                    fx.playFx(position, ZOrderController.calcZOrder(position - new Vector2(0, 0.2f)));
                }
            }
            // The method returns true on both paths, so callers' success branches always run.
            return true;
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

        /// <summary>
        /// Only y is clamped, to the range -3.5..0.5. For example, y = 2 becomes 0.5 and y = -5
        /// becomes -3.5.
        /// </summary>
        private Vector2 getFxPoint(Vector2 pPointerPosition)
        {
            float y = pPointerPosition.y;
            float min_y = -3.5f;
            float max_y = 0.5f;
            if (y < min_y) y = min_y;
            if (y > max_y) y = max_y;
            return new Vector2(pPointerPosition.x, y);
        }

        public void onMove(Vector2 pMousePosition)
        {
            UIHelper.setVisible(mMouseTrail, true);
            mMouseTrail.transform.localPosition = pMousePosition;
        }
    }
}
