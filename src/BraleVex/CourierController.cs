/*
 * Runs a courier that flies back and forth along a Bezier path across the camera view, can be
 * tapped for a reward, and then flies away. A countdown from WaitCourier calls ActiveCourier,
 * which decides whether to appear, places the courier just off the right edge of the view and
 * starts it moving. Each fixed step, CourierMove advances a small state machine (right-to-left,
 * left-to-right, move-out, hit) and checks touches. A hit goes to CheckReward, and the courier's
 * Hit callback starts the move-out, whose end hides the courier and schedules the next countdown.
 * mHasCourier gates appearances, and mActiveCourier pauses movement while the watch-ad popup is
 * open.
 */
using UnityEngine;
using Spine.Unity;
using ralderix;
using Utilities.Inspector;
using BraleVex.UI;
using Utilities.Common;
using Utilities.Components;

namespace BraleVex
{
    /// <summary>
    /// Handle courier.
    /// </summary>
    public class CourierController : MonoBehaviour
    {
        /// <summary>
        /// Seconds, scaled by game speed, for the path parameter to sweep from 0 to 1; it also
        /// converts between elapsed time and path position when the direction flips.
        /// </summary>
        private float mMovingTime = 15f;
        private float mMoveOutTime = 1f;

        /// <summary>
        /// Move-out starts once mRoundCount exceeds this, which is on the seventh direction change.
        /// </summary>
        private const int COURIER_MOVE_AROUND = 6;
        /// <summary>
        /// State 0 is the value before the first appearance, and CourierMoveout ignores it. HIT has
        /// no movement branch, so the courier holds still in it.
        /// </summary>
        private const int COURIER_STATE_MOVE_LEFT_TO_RIGHT = 1;
        private const int COURIER_STATE_MOVE_RIGHT_TO_LEFT = 2;
        private const int COURIER_STATE_MOVE_MOVE_OUT      = 3;
        private const int COURIER_STATE_HIT                = 4;
        private bool mActiveCourier = true;

        [SerializeField]
        private Courier      mCourier;
        [SerializeField]
        private CourierEgg   mCourierEgg;
        [SerializeField]
        private LeanTweenPath mCourierPath;
        private LTBezierPath mCourierBezierPath;
        private int          mRoundCount;
        private int          mCourierState;
        private float        mTimeLerp;
        private float        mElapsedTime;
        private Vector3      mStopPosition;
        private Vector3      mMoveoutToPosition;
        private WaitUtil.CountdownEvent mCourierWaiter;
        /// <summary>
        /// Last path parameter before a direction change; it keeps the position continuous when
        /// mElapsedTime is recomputed for the new direction.
        /// </summary>
        private float        mPreviousTimeLerp;
        /// <summary>
        /// When false, countdowns still fire but ActiveCourier only reschedules, so the courier
        /// stays hidden until it is enabled again.
        /// </summary>
        private bool         mHasCourier = true;
        private RewardInfo   mNextGift;
        private bool         mKeepOnCamera;

        private CameraFollower Camera { get { return GameManager.instance.cameraFollower; } }
        private GameData GameData { get { return GameData.getInstance(); } }

        private void Start()
        {
            // Prefab references are replaced with hidden instances under this object. Only the
            // courier case schedules the first appearance, 90 seconds out before the artifact
            // adjustment.
            if (mCourier.gameObject.IsPrefab())
            {
                mCourier = Instantiate(mCourier, transform);
                mCourier.SetActive(false);
                WaitCourier(90f);
            }
            if (mCourierEgg.gameObject.IsPrefab())
            {
                mCourierEgg = Instantiate(mCourierEgg, transform);
                mCourierEgg.SetActive(false);
            }

            mCourierBezierPath = new LTBezierPath(mCourierPath.vec3);
        }

        private void OnDestroy()
        {
            WaitUtil.RemoveTimeAction(mCourier.GetInstanceID());
        }

        protected void FixedUpdate()
        {
            if (mCourier.gameObject.activeSelf && mActiveCourier)
                CourierMove(GameProperties.getInstance().getGameSpeed());
        }

        /// <summary>
        /// Schedules ActiveCourier after pWaitTime seconds, adjusted through calcBuffValue with the
        /// negated artifact value and never below 10 seconds. The event id is the courier's
        /// instance ID, which is what OnDestroy removes.
        /// </summary>
        private void WaitCourier(float pWaitTime)
        {
            float time = pWaitTime;
            var courierFaster = GameData.CurrentGameMode().getArtifactValue(122);
            if (courierFaster != 0)
            {
                time = LogicGeneral.calcBuffValue(time, -courierFaster);
            }

            if (time < 10f)
                time = 10f;

            mCourierWaiter = new WaitUtil.CountdownEvent()
            {
                id = mCourier.GetInstanceID(),
                waitTime = time,
                unscaledTime = false,
                doSomething = (s) => ActiveCourier()
            };

            WaitUtil.Start(mCourierWaiter);
        }

        /// <summary>
        /// pAlwaysShow skips the random roll and the rescheduling. pNextGift, when given, becomes
        /// the reward handed out on the catch.
        /// </summary>
        private void ActiveCourier(bool pAlwaysShow = false, RewardInfo pNextGift = null)
        {
            // A disabled courier keeps polling: unless the call is forced, the wait restarts, so
            // re-enabling takes effect at the next countdown. A forced call while disabled neither
            // shows the courier nor schedules anything.
            if (!mHasCourier)
            {
                if (!pAlwaysShow)
                    WaitCourier(90f);
                return;
            }

            mNextGift = pNextGift;

            //if next reward null, that mean courier active normal
            if (mNextGift == null)
            {
                // This roll only decides whether the courier appears. CheckReward rolls its own
                // gift when the courier is caught.
                var reward = GameData.giftGroup.RandomizeCourierGift(AdsHelper.IsRewardedAdReady());

                if (reward == null && !pAlwaysShow) //no gift this time
                {
                    WaitCourier(90);
                    return;
                }
            }

            mCourier.SetActive(true);

            mRoundCount = 0;
            // Starting at parameter 1 in the right-to-left state puts the courier at the path's
            // end, moving toward 0.
            mTimeLerp = 1f;
            mElapsedTime = 0;
            mPreviousTimeLerp = 0;
            mCourierState = COURIER_STATE_MOVE_RIGHT_TO_LEFT;
            transform.position = new Vector2(Camera.viewCamera.transform.position.x, 1.5f); 
            mCourier.SetSortingOrder(0);

            //start move to
            mCourierBezierPath = new LTBezierPath(mCourierPath.vec3);

            //from come, move to
            // start to positon where is outside from Camera view.
            Vector2 cameraPosition = Camera.viewCamera.transform.position;
            Vector2 cameraSize = Camera.getSize();
            float rightBound = cameraPosition.x + cameraSize.x / 2;
            // Walks the parameter back in 0.05-second steps until the point is no more than 3
            // units past the right edge, so the courier enters from just off-screen. With
            // mMovingTime 15, each step lowers the parameter by about 0.0033. mElapsedTime keeps
            // the skipped time, matching the right-to-left formula in CourierMove.
            var pos = mCourierBezierPath.point(mTimeLerp);
            while (pos.x > rightBound + 3)
            {
                mElapsedTime += 0.05f;
                mTimeLerp = 1 - (mElapsedTime / mMovingTime);
                pos = mCourierBezierPath.point(mTimeLerp);

                if (mTimeLerp <= 0)
                    break;
            }

            mCourier.Move();
        }

        public void ActiveCourierForcefully(RewardInfo pReward)
        {
            ActiveCourier(true, pReward);
        }

        public void Active(bool pValue)
        {
            if (!pValue)
                CourierMoveout();
            mHasCourier = pValue;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.cyan;
            for (int i = 0; i < mCourierPath.vec3.Length - 1; i++)
            {
                Gizmos.DrawLine(mCourierPath.vec3[i], mCourierPath.vec3[i + 1]);
            }
        }

        /// <summary>
        /// Runs from FixedUpdate, where Time.deltaTime returns the fixed step, and each step is
        /// scaled by pGameSpeed. The view bounds are recomputed on every call, so a moving camera
        /// shifts the turning points.
        /// </summary>
        private void CourierMove(float pGameSpeed = 1f)
        {
            Vector2 cameraPosition = Camera.viewCamera.transform.position;
            Vector2 cameraSize = Camera.getSize();

            float leftBound = cameraPosition.x - cameraSize.x / 2;
            float rightBound = cameraPosition.x + cameraSize.x / 2;

            if (mCourierState == COURIER_STATE_MOVE_LEFT_TO_RIGHT)
            {
                mElapsedTime += Time.deltaTime * pGameSpeed;
                mTimeLerp = mElapsedTime / mMovingTime;
                if (mTimeLerp >= 1)
                    mTimeLerp = 1f;

                mPreviousTimeLerp = mTimeLerp;

                if (mTimeLerp >= 1 || mCourier.transform.position.x > rightBound)
                {
                    mCourierState = COURIER_STATE_MOVE_RIGHT_TO_LEFT;
                    // Converts the current parameter into elapsed time for the other direction so
                    // the position does not jump. With mMovingTime 15 and a last parameter of 0.8,
                    // elapsed becomes 3, and the next parameter is 1 - 3/15 = 0.8.
                    mElapsedTime  = (1 - mPreviousTimeLerp) * mMovingTime;

                    mRoundCount++;
                }
            }
            else if (mCourierState == COURIER_STATE_MOVE_RIGHT_TO_LEFT)
            {
                mElapsedTime += Time.deltaTime * pGameSpeed;
                mTimeLerp     = (1 - mElapsedTime / mMovingTime);
                if (mTimeLerp <= 0f)
                    mTimeLerp = 0f;

                mPreviousTimeLerp = mTimeLerp;

                if (mTimeLerp <= 0 || mCourier.transform.position.x < leftBound)
                {
                    mCourierState = COURIER_STATE_MOVE_LEFT_TO_RIGHT;
                    // Here elapsed/mMovingTime equals the last parameter; for example, 0.25 gives
                    // an elapsed time of 3.75.
                    mElapsedTime = mPreviousTimeLerp * mMovingTime;

                    mRoundCount++;
                }
            }
            else if (mCourierState == COURIER_STATE_MOVE_MOVE_OUT)
            {
                mElapsedTime += Time.deltaTime * pGameSpeed;
                mTimeLerp = mElapsedTime / mMoveOutTime;

                var newPos = Vector3.Lerp(mStopPosition, mMoveoutToPosition, mTimeLerp);

                mCourier.transform.position = newPos;
                if (mTimeLerp >= 1)
                {
                    // The courier is parked far away and hidden, and the next countdown is
                    // scheduled. FixedUpdate then stops calling this method until the next
                    // appearance.
                    mCourier.transform.position = Vector2.one * 100;
                    mCourier.SetActive(false);

                    WaitCourier(90f);
                }
            }

            if (mCourierState == COURIER_STATE_MOVE_LEFT_TO_RIGHT || mCourierState == COURIER_STATE_MOVE_RIGHT_TO_LEFT)
            {
                mCourier.transform.position = mCourierBezierPath.point(mTimeLerp);
                mCourier.transform.FlipX(mCourierState == COURIER_STATE_MOVE_RIGHT_TO_LEFT ? 1 : -1);

                // Checked only in the two shuttle states. The state change inside CourierMoveout
                // keeps the move-out from starting twice.
                if (mRoundCount > COURIER_MOVE_AROUND)
                {
                    CourierMoveout();
                }
            }

            mCourier.transform.rotation = Quaternion.identity;

            CheckTouchCourier();
        }

        /// <summary>
        /// Starts the fly-away from the current position to 5 units straight up. It is ignored when
        /// there is no courier, while it is already leaving, and before the first appearance. From
        /// the hit state it proceeds, which is how the Hit callback ends a catch.
        /// </summary>
        public void CourierMoveout()
        {
            if (mCourier == null ||
                mCourierState == COURIER_STATE_MOVE_MOVE_OUT ||
                mCourierState == 0)
            {
                return;
            }

            mCourier.Move();

            mTimeLerp = 0;
            mElapsedTime = 0;
            mCourierState = COURIER_STATE_MOVE_MOVE_OUT;
            mStopPosition = mCourier.transform.position;
            mMoveoutToPosition = mCourier.transform.position;
            mMoveoutToPosition.y += 5f;
        }

        /// <summary>
        /// Looks only at touches that began this frame and turns each one into a world point
        /// through the view camera's ray origin. A touch within 1.75 units on both axes, a 3.5 by
        /// 3.5 box, counts as a catch. Nothing is checked while hit, while leaving, or while
        /// MainPanel is active.
        /// </summary>
        private void CheckTouchCourier()
        {
            if (mCourierState == COURIER_STATE_HIT || mCourierState == COURIER_STATE_MOVE_MOVE_OUT || MainPanel.instance.IsActive)
            {
                return;
            }

            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                if (touch.phase == TouchPhase.Began)
                {
                    Ray ray = Camera.viewCamera.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 0f));
                    Vector2 pressPoint = ray.origin;

                    if (Mathf.Abs(pressPoint.x - mCourier.transform.position.x) < 1.75f
                        && Mathf.Abs(pressPoint.y - mCourier.transform.position.y) < 1.75f)
                    {
                        // Setting HIT first stops the shuttle branches in CourierMove, so the
                        // courier stays in place until Hit's callback starts the move-out.
                        mCourierState = COURIER_STATE_HIT;

                        mCourier.Hit(() => CourierMoveout());

                        CheckReward();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the forced gift if one is set, otherwise a fresh random roll. Gifts flagged hasAd
        /// go through the popup and a successful rewarded ad before they spawn; others spawn at
        /// once. CourierCatchedEvent is raised on both paths, but not when the roll returns
        /// nothing.
        /// </summary>
        private void CheckReward()
        {
            RewardInfo reward = null;
            bool hasAd = false;

            //courier from battle, last round or prestige
            if(mNextGift != null)
            {
                // Copied and cleared so the next normal appearance rolls randomly again.
                reward = mNextGift.Clone();
                mNextGift = null;
            }
            else
            {
                //give out a gift
                var gift = GameData.giftGroup.RandomizeCourierGift(AdsHelper.IsRewardedAdReady());

                if(gift == null)//nothing to show
                {
                    return;
                }

                var giftDefinition = gift.baseData;

                reward = new RewardInfo(giftDefinition.rewardType, 
                    giftDefinition.rewardId, 
                    giftDefinition.rewardAmount, 
                    giftDefinition.rewardRarity);
                
                hasAd = giftDefinition.hasAd;
            }
            

            if (hasAd)
            {
                reward.PrePickReward(); //pre pick up reward

                mActiveCourier = false; // stop moving
                MainPanel.instance.ShowWatchAdPopup(reward, (yes) =>
                {
                    mActiveCourier = true; //continue moving

                    if (yes)
                    {
                        AdsHelper.ShowAdRewarded((success) =>
                        {
                            if (!success)
                                return;

                            SpawnReward(reward, true);

                            FirebaseManager.LogEvent("ads_watched_from_courier");
                            FirebaseManager.LogEvent($"ads_watched_from_courier_has_reward_{reward.GetTrackName()}");
                        });
                    }
                }); //show Watch Ads popup 

                FirebaseManager.LogEvent($"ads_showed_from_courier_has_reward_{reward.GetTrackName()}");
            }
            else
            {
                //give out reward 
                SpawnReward(reward, false);
            }

            RGame.raiseEvent(new CourierCatchedEvent());
        }

        /// <summary>
        /// Passes the reward to GiftManager.ThrowUp from the courier's spawn point. Type 1 rewards
        /// split into up to 8 pieces, or up to 16 after an ad; any other type goes out as a single
        /// piece.
        /// </summary>
        private void SpawnReward(RewardInfo pRewardInfo, bool pHasHad)
        {
            if (pRewardInfo.type == 1)
            {
                if (!pHasHad)
                {
                    GiftManager.instance.ThrowUp(pRewardInfo, mCourier.spawnEggPoint.transform.position, 8);
                }
                else
                {
                    GiftManager.instance.ThrowUp(pRewardInfo, mCourier.spawnEggPoint.transform.position, 16);
                }
            }
            else
            {
                GiftManager.instance.ThrowUp(pRewardInfo, mCourier.spawnEggPoint.transform.position, 1);
            }

            SoundManager.instance.PlaySFX(8);
        }

        /// <summary>
        /// Shows the egg and throws it from the courier's spawn point, then plays the explosion
        /// when it lands. The explosion's animation event throws the reward from the egg's
        /// position, with 8 or 16 pieces as in SpawnReward.
        /// </summary>
        private void SpawnEgg(RewardInfo pRewardInfo, bool pHasHad)
        {
            mCourierEgg.SetActive(true);
            mCourierEgg.Idle();

            ThrowingPhysicObject tpo = new ThrowingPhysicObject(mCourierEgg.transform, mCourier.spawnEggPoint.transform.position.y + 2f, new Vector2(0, -8f), Vector2.zero);
            tpo.absoluteFiction = true;
            tpo.enableRotation = false;
            tpo.Start(mCourier.spawnEggPoint.transform.position);
            tpo.onHitGround = () =>
            {
                // The landing callback can fire again, and the exploding flag set by Explode keeps
                // the explosion from restarting.
                if (mCourierEgg.exploding)
                    return;

                mCourierEgg.Explode(
                    () =>
                    {
                        mCourierEgg.transform.position = Vector3.one * 100;
                        mCourierEgg.SetActive(false);

                        //Courier ended
                    },
                    () =>
                    {
                        if (!pHasHad)
                        {
                            GiftManager.instance.ThrowUp(pRewardInfo, mCourierEgg.transform.position, 8);
                        }
                        else
                        {
                            GiftManager.instance.ThrowUp(pRewardInfo, mCourierEgg.transform.position, 16);
                        }
                    });
            };

            // A lower ground gives a higher draw order: ground y 1.5 gives -1500 and -0.5 gives
            // 500, so eggs nearer the bottom draw in front.
            mCourierEgg.SetSortingOrder(-Mathf.FloorToInt(tpo.groundPosY * 1000));
        }
    }
}
