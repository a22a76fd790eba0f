/*
 * Drives one reward item that is thrown up from a point or dropped from above, lands, and is then
 * collected. Init sets the reward and icon, and ThrowUp or DropToGround then creates the
 * ThrowingPhysicObject that moves it. PickUp stops that motion and grants the reward, usually
 * after a HUD flight animation. Because OnDisable clears the physics object, one of the throw
 * methods must run after each enable before CanPickUp or PickUp is called.
 */
using BraleVex.UI;
using ralderix;
using System;
using UnityEngine;
using Utilities.Common;
using Utilities.Components;
using Utilities.Inspector;

namespace BraleVex
{
    public class ThrowedOutGift : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer mRenderer;
        /// <summary>
        /// Set by PickUp so the reward is granted once per Init. Later PickUp calls return at once.
        /// </summary>
        [ReadOnly]
        public bool collected;
        /// <summary>
        /// Held false for 0.5 seconds after each enable, until mWait's callback sets it.
        /// </summary>
        [ReadOnly]
        public bool canBePickedUp = true;
        private ThrowingPhysicObject mThrowPhysic;
        private RewardInfo mReward;
        private int mIndex;
        private ScheduledWaitMEC mWait;
        /// <summary>
        /// Accumulates frame time inside CanPickUp. It is reset on enable, disable and Init.
        /// </summary>
        private float mAutoCollectStopWatch;

        public RewardInfo Reward
        {
            get { return mReward; }
        }

        private void OnEnable()
        {
            mAutoCollectStopWatch = 0f;
            canBePickedUp = false;
            // The wait object is built on the first enable only and reused on later enables.
            if (mWait == null)
            {
                mWait = new ScheduledWaitMEC();
                mWait.checkFrameByFrame = false;
                mWait.onDone = () =>
                {
                    canBePickedUp = true;
                };
                mWait.time = 0.5f;
            }

            mWait.Run();
        }

        private void OnDisable()
        {
            mThrowPhysic = null;
            mAutoCollectStopWatch = 0f;
            mWait.Kill();
        }

        public bool CanPickUp()
        {
            // An item that is outside the view and has stopped can be picked up at once. Otherwise
            // each call adds this frame's delta, so it only counts time if polled every frame.
            // After about 28 seconds of calls it allows auto-collection.
            if (CheckOutsideView() && mThrowPhysic.stopped)
                return true;

            mAutoCollectStopWatch += Time.deltaTime;

            return mAutoCollectStopWatch >= 28f;
        }

        public void Init(RewardInfo pReward, int pIndex)
        {
            collected = false;
            mReward = pReward;
            mIndex = pIndex;
            mAutoCollectStopWatch = 0f;
            mRenderer.sprite = pReward.icon;
        }

        /// <summary>
        /// pManual enables the compressed-dust bonus. pImmediately skips the HUD flight and
        /// finishes the pickup in this call.
        /// </summary>
        public void PickUp(bool pManual = false, bool pImmediately = false)
        {
            if (collected)
                return;

            mThrowPhysic.Stop();
            collected = true;
            if (mReward.type == (int)RewardType.Dust)
            {
                var player = GameData.getInstance().CurrentGameMode();
                // The bonus applies only to the game mode's base currency and only on manual
                // pickup.
                if (mReward.id == player.getBaseCurrencyId() &&
                    pManual)
                {
                    var compressedValue = player.getArtifactValue((int)WorldShopPack.COMPRESSED_DUST);
                    mReward.SetBonus(compressedValue);
                }

                if (!pImmediately)
                {
                    // Deactivation and CollectReward wait until the flight to the currency icon
                    // ends, so the currency arrives with the animation.
                    UIControlHUD.instance.MoveToCurrencyIcon(mReward.id, transform, () =>
                    {
                        gameObject.SetActive(false);
                        LogicGeneral.CollectReward(mReward);
                    });
                }
                else
                {
                    gameObject.SetActive(false);
                    LogicGeneral.CollectReward(mReward);
                }
            }
            else
            {
                // Non-dust rewards are granted at once. Only relics get the flight to the upper
                // center and the reward FX, which shows mReward rather than the returned reward.
                var realReward = LogicGeneral.CollectReward(mReward);
                if (realReward.type == (int)RewardType.Relic)
                {
                    if (!pImmediately)
                    {
                        UIControlHUD.instance.MoveToUpperCenter(transform, () =>
                        {
                            gameObject.SetActive(false);
                            UIControlHUD.instance.ShowRewardFX(mReward, null);
                        });
                    }
                    else
                    {
                        gameObject.SetActive(false);
                        UIControlHUD.instance.ShowRewardFX(mReward, null);
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }

        private bool CheckOutsideView()
        {
            var range = 4;
            var camera = GameManager.instance.cameraFollower.viewCamera;
            var cameraSize = camera.getCameraSize();
            var pos = camera.transform.position;
            // Only x is tested, and the left bound is moved 4 units inward. With the camera at x =
            // 0 and width 20, min = -10 + 4 = -6 and max = 10, so an item at x = -7 counts as
            // outside.
            var minImagePos = pos.x - cameraSize.x * 0.5f + range;
            var maxImagePos = pos.x + cameraSize.x * 0.5f;
            if (transform.position.x < minImagePos || transform.position.x > maxImagePos)
            {
                return true;
            }

            return false;
        }
        private ThrowingPhysicObject CreatePhysicThrowUp(Transform pTransform, float pHeight, int pIndex)
        {
            // After the increment, (-1)^pIndex alternates horizontal direction. Index 0 goes left
            // (-1) and index 1 goes right, so consecutive gifts spread to both sides.
            pIndex += 1;
            var initialVelocity = new Vector2(UnityEngine.Random.Range(0.5f, 2.5f) * Mathf.Pow(-1f, pIndex), UnityEngine.Random.Range(7f, 10f));
            var gravity = new Vector2(0f, -9.8f);
            var awakeDelay = UnityEngine.Random.Range(0.1f, 0.9f);

            var th = new ThrowingPhysicObject(pTransform, pHeight, initialVelocity, gravity, 3, awakeDelay);
            th.enableRotation = false;
            return th;
        }
        private ThrowingPhysicObject CreatePhysicDropDown(Transform pTransform, Vector3 pDropToPosition)
        {
            var height = 12f;
            var tempPos = pDropToPosition;
            tempPos.y += height;
            pTransform.position = tempPos;

            var randomStartDelay = UnityEngine.Random.Range(0f, 1f);

            //Similar to fall from ground
            var initialVelocity = new Vector2(UnityEngine.Random.Range(-5, 5), -12f);
            var gravity = new Vector2(0f, -9.8f);
            var awakeDelay = UnityEngine.Random.Range(0.1f, 0.9f);
            var th = new ThrowingPhysicObject(pTransform, height, initialVelocity, gravity, 5, awakeDelay);
            th.enableRotation = false;
            // A random start delay of up to 1 second staggers several drops.
            th.startDelay = randomStartDelay;
            return th;
        }

        internal void ThrowUp(float pHeight)
        {
            mThrowPhysic = CreatePhysicThrowUp(transform, pHeight, mIndex);
            mThrowPhysic.Start(transform.position, 0);
            mThrowPhysic.onHitGround = () =>
            {
                SoundManager.instance.PlaySFX((int)GameSFXEvent.CHEST_OPENING, true);
            };

            // A lower ground y gives a higher sorting order, so nearer items draw on top. A
            // groundPosY of 0.5 gives -500.
            mRenderer.sortingOrder = -Mathf.FloorToInt(mThrowPhysic.groundPosY * 1000);
        }

        internal void DropToGround(Vector3 pDropToPosition)
        {
            mThrowPhysic = CreatePhysicDropDown(transform, pDropToPosition);
            mThrowPhysic.Start(transform.position, 0);
            mThrowPhysic.onHitGround = () =>
            {
                SoundManager.instance.PlaySFX((int)GameSFXEvent.CHEST_OPENING, true);
            };

            mRenderer.sortingOrder = -Mathf.FloorToInt(mThrowPhysic.groundPosY * 1000);
        }
    }
}
