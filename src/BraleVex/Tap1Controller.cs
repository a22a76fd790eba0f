/*
 * Deals tap damage to enemies and shows a pooled effect where each tap lands. init builds the
 * effect pool and a Tap1Mechanic bound to this controller. showTap takes an effect from the pool,
 * and the effect hands itself back on its last frame. dealAttack plays the attack animation on
 * every call, then deals normal or ultimate damage through the mechanic.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>The first king's taps: each tap strikes the enemy nearest to it, the ultimate a random one.</summary>
    public class Tap1Controller : TapMechanicController
    {
        [SerializeField]
        private AnimatedSprite mTapFx;
        private Pool<AnimatedSprite> mTapFxPool;

        protected override void init()
        {
            mTapFxPool = Pool<AnimatedSprite>.create((pool) =>
            {
                AnimatedSprite sprite = UIHelper.instantiate(mTapFx, getEffectParent());
                sprite.frameChangeListener = tapFxFrameChange;
                return sprite;
            });
            mTapMechanic = new Tap1Mechanic(this);
        }

        private void tapFxFrameChange(AnimatedSprite pAnimSprite, int pCurrentFrame, int pTotalFrame)
        {
            // pTotalFrame - 1 is the index of the last frame: with 8 frames, the sprite is freed
            // and hidden when frame 7 shows.
            if (pCurrentFrame == pTotalFrame - 1)
            {
                mTapFxPool.free(pAnimSprite);
                UIHelper.setVisible(pAnimSprite, false);
            }
        }

        public bool dealAttack(GameCharacterController pEnemy, Vector2 pPointerPosition, bool pSpecial)
        {
            playAttackAnimation();
            // The animation plays even when no damage follows; false tells the caller that the tap
            // hit no enemy that can be targeted.
            if (pEnemy && pEnemy.canBeTarget(GameCharacterType.ALLIES))
            {
                if (pSpecial)
                {
                    mTapMechanic.dealDamage(pEnemy, mTapMechanic.calcUltimateDamage(), 91);
                }
                else
                {
                    mTapMechanic.dealDamage(pEnemy, mTapMechanic.calcNormalDamage());
                }
                return true;
            }
            return false;
        }

        public void showTap(Vector3 pPosition)
        {
            if (mTapFx)
            {
                AnimatedSprite sprite = mTapFxPool.obtain();
                UIHelper.setVisible(sprite, true);
                sprite.transform.position = pPosition;
                sprite.restart();
            }
        }
    }
}
