/*
 * Enemy that plays random idle variations while idle (state 0), walks to a point in front of the
 * opposing tower (state 1), and pays out its bounty when its death animation fires its "boom"
 * event. resetCharacter rolls the per-instance distance ratio and the first idle timer, and
 * registers the death handler with the animation controller. updateBattleLogic runs the base logic
 * each tick and then the state-specific steps.
 */
using UnityEngine;
using ralderix;
using Spine;

namespace BraleVex
{
    public class GoldMonsterController : EnemyController
    {
        /// <summary>
        /// Fraction of the tower's looking sight at which this monster stops, rolled between 0.7
        /// and 0.9 on each reset.
        /// </summary>
        private float mDistanceToKingRatio;
        /// <summary>
        /// Countdown in seconds until the next random idle animation.
        /// </summary>
        private float mSecondsElapsedChangeIdle;
        protected override GameCharacterController resetCharacter()
        {
            GameCharacterController character = base.resetCharacter();
            getAnimationController().setAnimCfg(AnimCfg.GOLD_MONSTER_CONFIG);
            mDistanceToKingRatio = MathUtils.random(0.7f, 0.9f);
            mSecondsElapsedChangeIdle = MathUtils.random(2f, 4.5f);
            // Removing before adding keeps repeated resets of a pooled instance from stacking the
            // same handler.
            getAnimationController().removeAnimationEvent(onDeathAnimationEvent);
            getAnimationController().addAnimationEvent(onDeathAnimationEvent);
            return character;
        }
        protected override void updateBattleLogic(float pSecondsElapsed)
        {
            base.updateBattleLogic(pSecondsElapsed);
            int state = getCharacterState().getCurrentState();
            switch (state)
            {
                case 0:
                    // When the timer runs out, a random one-shot idle from mIldesAnim is queued,
                    // then looping "idle1", and a new 2 to 4.5 s countdown starts.
                    if (mSecondsElapsedChangeIdle <= 0)
                    {
                        mSecondsElapsedChangeIdle = MathUtils.random(2, 4.5f);
                        getAnimationController().addAnimation(mIldesAnim[MathUtils.random(0, mIldesAnim.Length - 1)],false);
                        getAnimationController().addAnimation("idle1",true);
                    }
                    if (mSecondsElapsedChangeIdle > 0)
                    {
                        mSecondsElapsedChangeIdle -= pSecondsElapsed;
                    }
                    break;
                case 1:
                    GameCharacterController tower = getOpponentTower();
                    if (tower != null)
                    {
                        // Stop point in front of the tower, e.g. tower x 10, looking sight 5 and
                        // ratio 0.8 give x = 14; y and z keep the current standing position.
                        float targetPositionX = tower.transform.position.x + tower.getData().getLookingSight() * mDistanceToKingRatio;
                        setStandingPosition(new Vector3(targetPositionX, getStandingPosition().y, getStandingPosition().z));
                        continueMoving();
                    }
                    break;
            }
        }

        /// <summary>
        /// Bounty is collected at the "boom" event of the "die" animation, not when death begins.
        /// </summary>
        private void onDeathAnimationEvent(string pAnim,string pEvent)
        {
            if(pAnim == "die" && pEvent == "boom") 
            {
                collectBounty();
            }
        }
        //animation
        private string[] mIldesAnim = {"idle2","idle3","idle4"};
    }
}
