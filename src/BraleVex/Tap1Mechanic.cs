/*
 * Turns presses into attacks for one tap mode. Below full energy, a press attacks the enemy
 * nearest the pointer. At full energy it fires a special at a random enemy; if that lands, it
 * drains energy and chains extra normal hits to other random enemies. Two timers make synthetic
 * presses: the auto-tap update uses a rate from a power-up value times a global ratio, and
 * onUpdate uses an interval set in updateData. Both go through doAutoTap, which presses at the
 * allied tower's touch-rect center plus a random offset that changes once per second, so synthetic
 * presses follow the same onPointerDown path as real ones.
 */
using System.Collections.Generic;
using UnityEngine;
using ralderix;

namespace BraleVex
{
    class Tap1Mechanic : TapMechanic
    {
        private Tap1Controller mController;
        private float mPetAutoTapSecondsElapsed;
        private float mPetAutoTapInterval;
        /// <summary>
        /// Holds the enemies already hit by the current special, so chained hits pick different
        /// targets. It is cleared at the start of each chain.
        /// </summary>
        private List<GameCharacterController> mUltiTargets;

        // auto tap
        private float mAutoTapSecondsElapsed;
        /// <summary>
        /// Game-time accumulator for replacing the auto-tap offset, which is independent of the tap
        /// rate.
        /// </summary>
        private float mAutoTapPositionSecondsElapsed;
        /// <summary>
        /// Records whether an offset has been made since the last reset. mAutoTapPosition is
        /// relative to the tower's touch-rect center, not a world point.
        /// </summary>
        private bool mAutoTapPositionGen;
        private Vector3 mAutoTapPosition;


        public Tap1Mechanic(Tap1Controller pController)
        {
            mUltiTargets = new List<GameCharacterController>();
            mController = pController;
        }

        protected override void onPointerDown(TapPoint pPointerPosition)
        {
            // The energy check runs before base.onPointerDown, and the base call runs after either
            // attack branch.
            if (isMaxEnergy())
            {
                if (dealSpecialAttack(pPointerPosition))
                {
                    // Energy is drained only when the special reports success. A failed special
                    // leaves energy full, so the next press tries the special again.
                    drainEnergy();
                }
            }
            else
            {
                dealNormalAttack(pPointerPosition);
            }
            base.onPointerDown(pPointerPosition);
        }

        protected override bool dealNormalAttack(TapPoint pPointerPosition)
        {
            return mController.dealAttack(getNearestEnemy(pPointerPosition.position), pPointerPosition.position, false);
        }

        protected override bool dealSpecialAttack(TapPoint pPointerPosition)
        {
            GameCharacterController enemy = getRandomEnemy();
            bool ret = mController.dealAttack(enemy, pPointerPosition.position, true);
            if (ret)
            {
                // This value is used as the number of extra chained hits. The loop runs while i <
                // addition, so a fractional value rounds up: 2.5 gives i = 0, 1, 2, which is three
                // attempts.
                float addition = GetAttributeValue(166);
                if (addition > 0)
                {
                    mUltiTargets.Clear();
                    mUltiTargets.Add(enemy);
                    float dunno = GetAttributeValue(159);
                    for (int i = 0; i < addition; i++)
                    {
                        // A null result is skipped without ending the loop, so every attempt still
                        // runs.
                        GameCharacterController newTarget = getRandomEnemyExcludes(mUltiTargets);
                        if (newTarget != null)
                        {
                            mUltiTargets.Add(newTarget);
                            // Chained hits are aimed from the primary enemy's position, not from
                            // the pointer.
                            mController.dealAttack(newTarget, enemy.transform.position, false);
                        }
                    }
                }
            }
            if (ret) RGame.raiseEvent(new UseSpecialAttackEvent());
            return ret;
        }

        protected override void onAutoTapUpdated(float pSecondsElapsed)
        {
            base.onAutoTapUpdated(pSecondsElapsed);

            mAutoTapSecondsElapsed += pSecondsElapsed;
            // The default rate is one tap per second. The power-up value replaces it when that
            // power-up exists, and the global ratio then scales it. For example, 2 × 1.5 = 3 taps
            // per second, giving an interval of 1/3 s.
            float autoTapRatio = 1;

            PowerUpData autoPowerUp = GameData.getInstance().CurrentGameMode().getPowerUpById(2);
            if (autoPowerUp != null)
            {
                autoTapRatio = autoPowerUp.GetAttributeValue(142);
            }
            autoTapRatio *= GameProperties.getInstance().getAutoTapRatio();

            float autoInterval = 1 / autoTapRatio;
            // A ratio of 0 makes the interval float infinity, so this check never passes. At most
            // one tap fires per update, and the leftover time carries over to later frames.
            if (mAutoTapSecondsElapsed >= autoInterval)
            {
                mAutoTapSecondsElapsed -= autoInterval;
                doAutoTap();
            }

            // let character move a bit
            mAutoTapPositionSecondsElapsed += pSecondsElapsed;
            if (mAutoTapPositionSecondsElapsed >= 1)
            {
                mAutoTapPositionSecondsElapsed -= 1;
                generateNewTapPosition();
            }
        }

        private void doAutoTap()
        {
            // gen random position
            GameCharacterController character = mGameManager.getMyTower(GameCharacterType.ALLIES);
            // A missing or destroyed tower evaluates false, so no tap is made.
            if (character)
            {
                // This guarantees an offset exists before the first synthetic press after
                // construction or reset.
                if (!mAutoTapPositionGen)
                {
                    mAutoTapPositionGen = true;
                    generateNewTapPosition();
                }
                Vector3 viewPoint;
                Rect firePos = character.getTouchRect();
                // Example: a center of (2, 1) plus an offset of (1.5, 0) gives a press at (3.5,
                // 1).
                viewPoint = (Vector3)firePos.center + mAutoTapPosition;

                // auto tap here
                mController.showTap(viewPoint);
                // Calling onPointerDown directly applies the same energy and special logic as a
                // real press.
                this.onPointerDown(new TapPoint() { id = 0, position = viewPoint });
            }
        }

        private void generateNewTapPosition()
        {
            // Starting from zero means the offset stays zero when there is no tower.
            mAutoTapPosition = Vector3.zero;
            if (mGameManager.getMyTower(GameCharacterType.ALLIES))
            {
                float radius = MathUtils.random(1f, 3.5f);
                // The offset is polar: radius 2 at 90 degrees gives (0, 2). The angle is a whole
                // number of degrees and z stays 0.
                int degree = MathUtils.random(0, 360);
                mAutoTapPosition = new Vector3(radius * MathUtils.cosDeg(degree), radius * MathUtils.sinDeg(degree));
            }
        }

        public override void updateData(GameCharacterController pKing)
        {
            base.updateData(pKing);
            // Both values are cleared on every data update, so the second timer stays off unless
            // the value below is positive.
            mPetAutoTapInterval = mPetAutoTapSecondsElapsed = 0;

            float dunno = GetAttributeValue(160);
            if (dunno > 0)
            {
                // Example: a value of 4 gives one tap every 0.25 s.
                mPetAutoTapInterval = 1 / dunno;
            }
        }

        override protected void onUpdate(float pSecondsElapsed)
        {
            base.onUpdate(pSecondsElapsed);
            if(mPetAutoTapInterval > 0)
            {
                mPetAutoTapSecondsElapsed += pSecondsElapsed;
                // This uses a strict > test and subtracts only once, so at most one tap fires per
                // frame.
                if(mPetAutoTapSecondsElapsed > mPetAutoTapInterval)
                {
                    mPetAutoTapSecondsElapsed -= mPetAutoTapInterval;
                    doAutoTap();
                }
            }
        }

        public override void reset()
        {
            base.reset();
            // Clearing the flag makes the next auto tap generate a fresh offset.
            mAutoTapPositionGen = false;
        }
    }
}
