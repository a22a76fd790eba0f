/*
 * A pooled sweep that moves right at 40 units per second for 1.6 s of game time. It damages each
 * targetable enemy overlapping a tall, narrow rectangle around it once per run and pushes
 * survivors 2.5 units right. At the end it frees itself, and while mAddition is above zero it asks
 * the controller for another sweep with one less. A value of 2 therefore yields three sweeps in
 * total. The public fields must be set before startFx, which resets the hit list and the timer so
 * the instance can be reused.
 */
using System.Collections.Generic;
using UnityEngine;
using ralderix;
namespace BraleVex
{
    public class Tap3UltimateController : MonoBehaviour
    {
        public GameManager gameManager;
        public BigNumberAlpha damage;
        public Pool<Tap3UltimateController> tapUltiFxPool;
        /// <summary>
        /// These are the enemies already hit in this run. Only survivors are added.
        /// </summary>
        private List<GameCharacterController> mTargetList;
        private bool mRunning;
        private TapMechanic mTapMechanic;
        private float mTotalMoveDuration;
        private float mMoveSecondsElapsed;
        private float mAddition;
        private Tap3Controller mTapController;
        public void startFx(Tap3Controller pTapController, TapMechanic pTapMechanic, float pAddition)
        {
            mTapMechanic = pTapMechanic;
            mRunning = true;
            if (mTargetList == null)
            {
                mTargetList = new List<GameCharacterController>();
            }
            mTargetList.Clear();
            mMoveSecondsElapsed = 0;
            mTotalMoveDuration = 1.6f;
            mAddition = pAddition;
            mTapController = pTapController;

        }

        public void endFx()
        {
            mRunning = false;
        }

        void Update()
        {
            if (mRunning && gameManager)
            {
                if (gameManager.getMyTower(GameCharacterType.ALLIES) != null)
                {
                    if (mTargetList == null)
                    {
                        mTargetList = new List<GameCharacterController>();
                    }
                    Vector3 position = transform.localPosition;
                    float height = 4.5f;
                    float width = 0.5f;
                    // The rectangle is 0.5 wide and 4.5 tall, with its center 1.2 below the sweep.
                    // At (0, -0.5) it spans x from -0.25 to 0.25 and y from -3.95 to 0.55.
                    Rect aoe = new Rect(position.x - width * 0.5f, position.y - height * 0.5f - 1.2f, width, height);
                    List<GameCharacterController> targets = gameManager.getAliveEnemies();
                    GameCharacterController character = gameManager.getMyTower(GameCharacterType.ALLIES);
                    for (int i = 0; i < targets.Count; i++)
                    {
                        GameCharacterController enemy = targets[i];
                        if (!enemy.canBeTarget(GameCharacterType.ALLIES)) continue;

                        // The list check stops a survivor that is still overlapping from being
                        // damaged again on later frames.
                        if (mTargetList.Contains(enemy)) continue;

                        if (enemy.getCollisionRect().Overlaps(aoe))
                        {
                            mTapMechanic.dealDamage(enemy, damage, 91);
                            if (enemy.getCharacterState().isAlive())
                            {
                                // Only enemies still alive after the hit are pushed and recorded.
                                LeanTween.moveX(enemy.gameObject, enemy.transform.position.x + 2.5f, 0.15f);
                                mTargetList.Add(enemy);
                            }
                        }
                    }
                    float dt = GameProperties.getInstance().getGameTimeDelta();
                    mMoveSecondsElapsed += dt;
                    // The sweep ends when elapsed time reaches 1.6 s, after about 64 units of
                    // travel.
                    if (mMoveSecondsElapsed / mTotalMoveDuration >= 1)
                    {
                        mRunning = false;
                        endFx();
                        UIHelper.setVisible(transform, false);
                        tapUltiFxPool.free(this);
                        if (mAddition > 0)
                        {
                            mAddition--;
                            // The next sweep is placed relative to the tower again, not at this
                            // sweep's end position.
                            mTapController.spawnUltimate(mAddition);
                        }
                    }
                    else
                    {
                        transform.localPosition += new Vector3(40 * dt, 0, 0);
                    }
                }
            }
        }

    }
}
