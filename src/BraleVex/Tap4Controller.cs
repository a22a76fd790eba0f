/*
 * A Unity component that owns the visuals for the swipe mechanic. It builds a Tap4Mechanic bound
 * to itself, keeps one trail object that follows the pointer, and spawns pooled ultimate effects
 * when the mechanic asks for a special attack. The base init(GameManager) calls init here, and
 * onMove and dealAttack use the objects it creates.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class Tap4Controller : TapMechanicController
    {
        public Tap4UltimateController tapUltiFx;
        public TrailRenderer mouseTrail;

        private Pool<Tap4UltimateController> mTapUltiFxPool;
        private TrailRenderer mMouseTrail;

        protected override void init()
        {
            // The factory hands each new effect a reference back to the pool, so the effect can
            // return itself with pool.free when its duration runs out.
            mTapUltiFxPool = Pool<Tap4UltimateController>.create(delegate (Pool<Tap4UltimateController> pool)
            {
                Tap4UltimateController result = UIHelper.instantiate(tapUltiFx, getEffectParent());
                result.pool = mTapUltiFxPool;

                return result;
            });

            mMouseTrail = UIHelper.instantiate(mouseTrail, getEffectParent());
            // The trail stays hidden until the first onMove call.
            UIHelper.setVisible(mMouseTrail, false);

            mTapMechanic = new Tap4Mechanic(this);
        }

        public bool dealAttack(Vector2 pPointerPosition, bool pSpecial)
        {
            playAttackAnimation();

            if (pSpecial)
            {
                Tap4UltimateController tapController = mTapUltiFxPool.obtain();
                UIHelper.setVisible(tapController, true);
                var allies = mGameManager.getMyTower(GameCharacterType.ALLIES);
                Vector2 position = getFxPoint(pPointerPosition);
                tapController.transform.localPosition = position;
                tapController.gameManager = mGameManager;
                // Damage is calculated once per ultimate, and the duration is read from attribute
                // 95 when the effect is spawned.
                tapController.damage = mTapMechanic.calcUltimateDamage();
                tapController.duration = mTapMechanic.GetAttributeValue(95);
                // The sorting order is computed for a point 0.2 units below the effect's position.
                tapController.startFx(mTapMechanic,
                    ZOrderController.calcZOrder(position - new Vector2(0, 0.2f)));
            }

            return true;
        }

        private GameCharacterController popTarget(System.Collections.Generic.List<GameCharacterController> pTargets)
        {
            GameCharacterController result = null;
            if (pTargets.Count > 0)
            {
                result = pTargets[0];
                pTargets.RemoveAt(0);
            }
            return result;
        }

        private Vector2 getFxPoint(Vector2 pPointerPosition)
        {
            // Only y is clamped, to the range -3.5 to 0.5. For example, a press at (2, 1.4) places
            // the effect at (2, 0.5).
            float minY = -3.5f;
            float maxY = 0.5f;
            float calcY = pPointerPosition.y;
            if (calcY < minY)
            {
                calcY = minY;
            }
            else if (calcY > maxY)
            {
                calcY = maxY;
            }
            return new Vector2(pPointerPosition.x, calcY);
        }

        public void onMove(Vector2 pMousePosition)
        {
            UIHelper.setVisible(mMouseTrail, true);
            mMouseTrail.transform.localPosition = pMousePosition;
        }
    }

}
