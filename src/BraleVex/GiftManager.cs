/*
 * Turns rewards into pooled pickup objects on the field and collects them, as a singleton. ThrowUp
 * and Drop credit the reward at once outside battle; in battle they split the amount into gifts
 * that are either thrown from a point or dropped at random ground spots. FixedUpdate picks up
 * gifts under the held mouse or a touch and auto-collects any gift whose CanPickUp returns true.
 * Game-mode changes, a return to UI mode 0 and Prestige sweep the field, and the manager also
 * tells its CourierController when to leave and whether it may appear.
 */
using Firebase.Analytics;
using BraleVex.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities.Common;
using ralderix;
using Random = UnityEngine.Random;

namespace BraleVex
{
    public class GiftManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance's Start, so code that reads instance before then gets null.
        /// </summary>
        protected static GiftManager mInstance;
        [SerializeField]
        private List<ThrowedOutGift> mGiftsPool;
        [SerializeField]
        private CourierController mCourier;

        public static GiftManager instance { get { return mInstance; } }
        private Camera mCamera { get { return GameManager.instance.cameraFollower.viewCamera; } }
        public CourierController Courier { get { return mCourier; } }

        #region Unity Control Methods

        private void Start()
        {
            // A second manager destroys its own object and returns before subscribing or touching
            // the courier.
            if (mInstance == null)
                mInstance = this;
            else if (mInstance != this)
            {
                Destroy(gameObject);
                return;
            }

            mGiftsPool.Free();

            RGame.addListener<GameModeChangedEvent>(OnGameModeChanged);
            MainPanel.onUIModeChanged += OnUIModeChanged;

            //Add enable / disable courier while in prestige
            if (GameData.getInstance().CurrentGameMode().getId() != 0)
                mCourier.Active(false);
            else
                mCourier.Active(true);
        }

        private void OnDestroy()
        {
            RGame.removeListener<GameModeChangedEvent>(OnGameModeChanged);
            MainPanel.onUIModeChanged -= OnUIModeChanged;
        }

        protected void FixedUpdate()
        {
            // A held mouse button takes precedence over touches. Because held input is checked on
            // every fixed step, sweeping the pointer collects each gift it passes.
            if (Input.GetMouseButton(0))
            {
                PickupGift(GetMousePosition());
            }
            else if (Input.touchCount > 0)
            {
                PickupGift(GetTouchPosition());
            }

            //Auto pick (after 0.2f, a gift that can be picked up will be picked)
            for (int i = 0; i < mGiftsPool.Count; i++)
            {
                var gift = mGiftsPool[i];
                if (gift.isActiveAndEnabled && !gift.collected)
                {
                    if (gift.CanPickUp())
                        gift.PickUp();
                }
            }
        }

        #endregion

        #region Control Methods

        private void OnUIModeChanged(int pUI)
        {
            //Auto pick up all on the field when getting back to main UI
            if (pUI == 0)
            {
                for (int i = 0; i < mGiftsPool.Count; i++)
                {
                    var gift = mGiftsPool[i];
                    if (gift.isActiveAndEnabled && !gift.collected)
                        gift.PickUp(false, true);
                }
            }
        }

        /// <summary>
        /// Outside battle, the reward is collected at once and shown on the HUD, and no pickups
        /// spawn. In battle, a non-null bigAmount takes the big-number path; otherwise only a
        /// positive amount spawns anything. pNumberOfDropout caps how many pieces the reward is
        /// split into.
        /// </summary>
        public void ThrowUp(RewardInfo pReward, Vector3 pSpawnPosition, int pNumberOfDropout)
        {
            //if not in battle, give reward to player immediately
            if (!MainPanel.instance.InBattle)
            {
                var rewardGot = LogicGeneral.CollectReward(pReward);
                UIControlHUD.instance.ShowRewardFX(rewardGot, null);

                return;
            }

            //Trigger drop reward
            if (pReward.bigAmount != null)
            {
                ThrowUpBigNumberReward(pReward, pSpawnPosition, pNumberOfDropout);
            }
            else if (pReward.amount > 0)
            {
                ThrowUpNormalReward(pReward, pSpawnPosition, pNumberOfDropout);
            }
        }

        /// <summary>
        /// Routes the same way as ThrowUp, but the pieces fall onto random ground positions instead
        /// of being thrown from a point.
        /// </summary>
        public void Drop(RewardInfo pReward, int pNumberOfDropout)
        {
            if (!MainPanel.instance.InBattle)
            {
                var rewardGot = LogicGeneral.CollectReward(pReward);
                UIControlHUD.instance.ShowRewardFX(rewardGot, null);

                return;
            }

            //Trigger drop reward
            if (pReward.bigAmount != null)
            {
                DropBigNumberReward(pReward, pNumberOfDropout);
            }
            else if (pReward.amount > 0)
            {
                DropNormalReward(pReward, pNumberOfDropout);
            }
        }

        /// <summary>
        /// Collects every shown gift that carries a reward, except type 1 gifts whose id is neither
        /// 0 nor 12, which stay on the field. It then sends the courier away.
        /// </summary>
        public void Prestige()
        {
            foreach (var gift in mGiftsPool)
            {
                if (!gift.gameObject.activeSelf || gift.Reward == null)
                    continue;

                if (gift.Reward.type == 1)
                {
                    if (gift.Reward.id == 0 ||
                        gift.Reward.id == 12)
                    {
                        gift.PickUp();
                    }
                }
                else
                {
                    gift.PickUp();
                }
            }
            mCourier.CourierMoveout();
        }
        #endregion

        #region Impplemented Methods

        /// <summary>
        /// Splits the amount into at most pNumberOfDropout equal pieces, plus one extra gift for
        /// the remainder. For amount 50 and a cap of 8, the remainder is 2 and each piece is 6:
        /// eight gifts of 6 and one of 2, totalling 50. For amount 5 and a cap of 8, the count
        /// drops to 5 with no remainder. The cap must be positive, because 0 makes the modulo
        /// divide by zero.
        /// </summary>
        private void ThrowUpNormalReward(RewardInfo pReward, Vector3 pSpawnPosition, int pNumberOfDropout)
        {
            int numberOfDropout = pReward.amount;
            if (numberOfDropout > pNumberOfDropout)
                numberOfDropout = pNumberOfDropout;

            int remainder = pReward.amount % numberOfDropout;
            int eachValue = (pReward.amount - remainder) / numberOfDropout;

            // Ground is two units below the camera. Each gift is given the spawn height above that
            // ground plus up to 0.75 of jitter: camera y 0 and spawn y 1.5 give 3.5 ± 0.75, which
            // is passed to ThrowUp.
            float groundPosY = GetGroundY();

            int i = 0;
            for (i = 0; i < numberOfDropout; i++)
            {
                //each reward will fall to a random y position on the ground
                float rewardPosY = pSpawnPosition.y - groundPosY + Random.Range(-0.75f, 0.75f);

                var gift = mGiftsPool.Obtain(transform);
                gift.transform.position = pSpawnPosition;
                gift.SetActive(true);

                RewardInfo popcornValueInfo = new RewardInfo(pReward.type, pReward.id, eachValue, pReward.rarity);
                gift.Init(popcornValueInfo, i);

                gift.ThrowUp(rewardPosY);
            }

            //spawn the redundant value
            if (remainder > 0)
            {
                float rewardPosY = pSpawnPosition.y - groundPosY + Random.Range(-0.75f, 0.75f);

                var gift = mGiftsPool.Obtain(transform);
                gift.transform.position = pSpawnPosition;
                gift.SetActive(true);

                RewardInfo popcornValueInfo = new RewardInfo(pReward.type, pReward.id, remainder, pReward.rarity);
                // After the loop, i equals the piece count, so the remainder gift gets index count
                // + 1.
                gift.Init(popcornValueInfo, i + 1);
                gift.ThrowUp(rewardPosY);
            }
        }

        /// <summary>
        /// Above the cap, the BigNumberAlpha amount is divided across exactly pNumberOfDropout
        /// pieces. Otherwise the piece count is the amount converted to int. These pieces carry no
        /// rarity.
        /// </summary>
        private void ThrowUpBigNumberReward(RewardInfo pReward, Vector3 pSpawnPosition, int pNumberOfDropout)
        {
            int numberOfDropout = 0;
            BigNumberAlpha eachValue = new BigNumberAlpha();
            BigNumberAlpha remainder = new BigNumberAlpha();

            if (pReward.bigAmount.CompareTo(pNumberOfDropout) > 0)
            {
                numberOfDropout = pNumberOfDropout;

                eachValue = pReward.bigAmount / numberOfDropout;
            }
            else
            {
                numberOfDropout = (int)pReward.bigAmount.ToInt();
                eachValue = pReward.bigAmount / numberOfDropout;
            }

            float groundPosY = GetGroundY();

            int i = 0;
            for (i = 0; i < numberOfDropout; i++)
            {
                //each reward will fall to a random y position on the ground
                float rewardPosY = pSpawnPosition.y - groundPosY + Random.Range(-0.75f, 0.75f);

                var gift = mGiftsPool.Obtain(transform);
                gift.transform.position = pSpawnPosition;
                gift.SetActive(true);

                RewardInfo popcornValueInfo = new RewardInfo(pReward.type, pReward.id, eachValue);
                gift.Init(popcornValueInfo, i);

                gift.ThrowUp(rewardPosY);
            }

            //spawn the redundant value
            if (remainder.CompareTo(0) > 0)
            {
                float rewardPosY = pSpawnPosition.y - groundPosY + Random.Range(-0.75f, 0.75f);

                var gift = mGiftsPool.Obtain(transform);
                gift.transform.position = pSpawnPosition;
                gift.SetActive(true);

                RewardInfo popcornValueInfo = new RewardInfo(pReward.type, pReward.id, remainder);
                gift.Init(popcornValueInfo, i + 1);
                gift.ThrowUp(rewardPosY);
            }
        }

        /// <summary>
        /// Picks up every eligible gift within 0.75 units of the point on both axes, not just the
        /// nearest one. Collected gifts, inactive gifts and gifts that cannot yet be picked up are
        /// skipped.
        /// </summary>
        private void PickupGift(Vector2 pPoint)
        {
            for (int i = 0; i < mGiftsPool.Count; i++)
            {
                var gift = mGiftsPool[i];
                if (!gift.isActiveAndEnabled || gift.collected || !gift.canBePickedUp)
                    continue;

                Vector2 giftPos = gift.transform.position;
                if (Mathf.Abs(giftPos.x - pPoint.x) < 0.75f &&
                    Mathf.Abs(giftPos.y - pPoint.y) < 0.75f)
                {
                    //Pick up gift manually, less time to wait before start moving to the reward panel
                    gift.PickUp(true, false);
                }
            }
        }

        #endregion

        #region Getter / Setter

        /// <summary>
        /// Uses the view camera's ray origin as the world point.
        /// </summary>
        private Vector2 GetMousePosition()
        {
            Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);
            return ray.origin;
        }

        /// <summary>
        /// Returns the world point of the first touch only, or Vector2.zero when there are none;
        /// FixedUpdate checks touchCount before calling.
        /// </summary>
        private Vector2 GetTouchPosition()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                {
                    Ray ray = mCamera.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 0f));
                    return ray.origin;
                }
            }

            return Vector2.zero;
        }
        /// <summary>
        /// Uses the same split as ThrowUpNormalReward, but each gift gets its own random ground
        /// spot instead of a shared spawn point.
        /// </summary>
        private void DropNormalReward(RewardInfo pReward, int pNumberOfDropout)
        {
            int numberOfDropout = pReward.amount;
            if (numberOfDropout > pNumberOfDropout)
                numberOfDropout = pNumberOfDropout;

            int remainder = pReward.amount % numberOfDropout;
            int eachValue = (pReward.amount - remainder) / numberOfDropout;

            int i = 0;
            for (i = 0; i < numberOfDropout; i++)
            {
                var gift = mGiftsPool.Obtain(transform);
                var dropOffPosition = GetRandomGroundPosition();

                gift.SetActive(true);

                RewardInfo popcornValueInfo = new RewardInfo(pReward.type, pReward.id, eachValue, pReward.rarity);
                gift.Init(popcornValueInfo, i);

                gift.DropToGround(dropOffPosition);
            }

            //spawn the redundant value
            if (remainder > 0)
            {
                var gift = mGiftsPool.Obtain(transform);
                var dropOffPosition = GetRandomGroundPosition();

                gift.SetActive(true);

                RewardInfo popcornValueInfo = new RewardInfo(pReward.type, pReward.id, remainder, pReward.rarity);
                gift.Init(popcornValueInfo, i + 1);

                gift.DropToGround(dropOffPosition);
            }
        }

        /// <summary>
        /// BigNumberAlpha version of DropNormalReward, choosing the piece count the same way as
        /// ThrowUpBigNumberReward.
        /// </summary>
        private void DropBigNumberReward(RewardInfo pReward, int pNumberOfDropout)
        {
            int numberOfDropout = 0;
            BigNumberAlpha eachValue = new BigNumberAlpha();
            BigNumberAlpha remainder = new BigNumberAlpha();

            if (pReward.bigAmount.CompareTo(pNumberOfDropout) > 0)
            {
                numberOfDropout = pNumberOfDropout;

                eachValue = pReward.bigAmount / numberOfDropout;
            }
            else
            {
                numberOfDropout = (int)pReward.bigAmount.ToInt();
                eachValue = pReward.bigAmount / numberOfDropout;
            }

            int i = 0;
            for (i = 0; i < numberOfDropout; i++)
            {
                var gift = mGiftsPool.Obtain(transform);
                var dropOffPosition = GetRandomGroundPosition();

                gift.SetActive(true);

                RewardInfo popcornValueInfo = new RewardInfo(pReward.type, pReward.id, eachValue);
                gift.Init(popcornValueInfo, i);

                gift.DropToGround(dropOffPosition);
            }

            //spawn the redundant value
            if (remainder.CompareTo(0) > 0)
            {
                var gift = mGiftsPool.Obtain(transform);
                var dropOffPosition = GetRandomGroundPosition();

                gift.SetActive(true);

                RewardInfo popcornValueInfo = new RewardInfo(pReward.type, pReward.id, remainder);
                gift.Init(popcornValueInfo, i + 1);

                gift.DropToGround(dropOffPosition);
            }
        }

        /// <summary>
        /// x falls inside the camera width inset by 4 units on each side; y falls between the
        /// camera's bottom edge and its centre, both raised by 0.5. With the camera at (0, 0) and a
        /// 20 by 10 view, x lies in -6..6 and y in -4.5..0.5.
        /// </summary>
        private Vector3 GetRandomGroundPosition()
        {
            int borderSpace = 4;
            Vector2 cameraSize = UIHelper.getCameraSize(mCamera);
            Vector3 cameraPosition = mCamera.transform.position;

            //calculate ground position's range
            float minX = cameraPosition.x - (cameraSize.x / 2) + borderSpace;
            float maxX = cameraPosition.x + (cameraSize.x / 2) - borderSpace;

            float minY = cameraPosition.y + 0.5f;
            float maxY = (cameraPosition.y - (cameraSize.y / 2)) + 0.5f;

            float posX = Random.Range(minX, maxX);
            float posY = Random.Range(maxY, minY);

            Vector2 candidate = new Vector2(posX, posY);
            return candidate;
        }

        private float GetGroundY()
        {
            // The throw heights in the ThrowUp methods are measured from this line, two units
            // below the camera centre.
            var groundPosY = mCamera.transform.position.y - 2f;

            return groundPosY;
        }

        #endregion

        /// <summary>
        /// Runs on every game-mode change. The courier is sent away before Active decides whether
        /// it may return, so a disabled courier also leaves the screen; mode 0 is the only mode
        /// that enables it.
        /// </summary>
        private void OnGameModeChanged(GameModeChangedEvent e)
        {
            //Pick up all the gift on ground
            for (int i = 0; i < mGiftsPool.Count; i++)
            {
                var gift = mGiftsPool[i];
                if (gift.isActiveAndEnabled && !gift.collected)
                    gift.PickUp(false, true);
            }

            //Clear courier
            mCourier.CourierMoveout();

            //Disable courier while in Prestige mode
            mCourier.Active(e.mode == 0);
        }
    }
}
