/*
 * Spins one roulette by driving a looping Spine "rollerRun" animation through its timeScale. Roll
 * picks the reward and works out how many slot-passing events should fire before the stop. Each
 * "c1"…"c8" animation event records the slot currently in front and counts one step down; during
 * the last quarter of the steps, ReduceSpeed slows the animation until it halts. On stopping, it
 * passes the reward of the current slot to the callback given to Roll. Refresh freezes the
 * animation at its start with slot 1 in front.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using Utilities.Common;

namespace BraleVex.UI
{
    public class RouletteController : MonoBehaviour
    {
        /// <summary>
        /// Number of slots in one full turn of the roller, matching the c1…c8 events.
        /// </summary>
        private const int ROLLER_RUNE_CIRCLE_LENGTH = 8;
        private const string ROLLER_RUN = "rollerRun";

        [SerializeField] private SkeletonAnimation mSkeletonAnimation;
        [SerializeField] private RouletteBoneFollower[] mRoulleteItems;
        [SerializeField] private float mStartSpeed;

        /// <summary>
        /// Number of slot events still to fire before the stop. mTotalLengthTemp keeps its starting
        /// value so the slow-down point can be derived from it.
        /// </summary>
        private int mTotalLength;
        private float mCurrentSpeed;
        /// <summary>
        /// 1-based slot currently in front, set from the last c-event.
        /// </summary>
        private int mCurrentRewardIndex = 1;
        private int mTotalLengthTemp;
        private bool mInitialized;

        private List<CasinoRewardDefinition> mRewards;
        private Action<CasinoRewardDefinition> mOnStop;
        private MeshRenderer mMeshRenderer;
        private int mIndex;

        public bool isRolling { get; private set; }

        private void Start()
        {
            Refresh();
            // The animation event handler is added once, in Start, after the first Refresh.
            mSkeletonAnimation.state.Event += OnAnimationEvent;
            mInitialized = true;
        }

        private void OnEnable()
        {
            if (mInitialized)
                Refresh();

            if (mMeshRenderer == null)
                mMeshRenderer = mSkeletonAnimation.GetComponent<MeshRenderer>();
        }

        public void Init(int pIndex, List<CasinoRewardDefinition> pRewards)
        {
            mIndex = pIndex;
            mRewards = pRewards;
        }

        public void Roll(Action<CasinoRewardDefinition> pOnStop)
        {
            if (isRolling)
                return;

            isRolling = true;
            CasinoGroup casinoGroup = GameData.getInstance().casinoGroup;

            int tindexReward = casinoGroup.RandomReward(mRewards);
            // Extra full turns before the stop are 3 + index, 2 + index with more than 2
            // roulettes, or 1 + index with more than 3, then clamped to 2..4. With 4 roulettes,
            // roulette 0 gets 1, clamped to 2, and roulette 3 gets 4, so later roulettes stop
            // later.
            int tnumberOfNextReward = 3 + mIndex;
            if (casinoGroup.NumberOfRoulettes > 2)
            {
                tnumberOfNextReward = 2 + mIndex;
            }
            if (casinoGroup.NumberOfRoulettes > 3)
            {
                tnumberOfNextReward = 1 + mIndex;
            }
            if (tnumberOfNextReward > 4)
            {
                tnumberOfNextReward = 4;
            }
            if (tnumberOfNextReward < 2)
            {
                tnumberOfNextReward = 2;
            }

            // Steps are one turn, plus the distance from the current slot to the chosen reward
            // index, plus the extra turns. From slot 1 with 3 extra turns this is 8 + r - 1 + 24 =
            // 31 + r.
            mTotalLength = ROLLER_RUNE_CIRCLE_LENGTH + tindexReward - mCurrentRewardIndex + tnumberOfNextReward * ROLLER_RUNE_CIRCLE_LENGTH;
            mTotalLengthTemp = mTotalLength;
            
            // Starting speed adds 0.1 for each roulette after this one. With 3 roulettes, roulette
            // 0 starts at mStartSpeed + 0.3 and roulette 2 at mStartSpeed + 0.1.
            mCurrentSpeed = ((casinoGroup.NumberOfRoulettes - mIndex) * 0.1f) + mStartSpeed;
            mSkeletonAnimation.timeScale = mCurrentSpeed;
            mSkeletonAnimation.Play(ROLLER_RUN, true);
            mOnStop = pOnStop;
        }

        public void Refresh()
        {
            isRolling = false;
            mCurrentSpeed = 0f;
            mCurrentRewardIndex = 1;
            mSkeletonAnimation.timeScale = mCurrentSpeed;
            // A timeScale of 0 with PlayFromStart holds the roller on its first frame.
            // mCurrentRewardIndex is reset to match that position.
            mSkeletonAnimation.PlayFromStart(ROLLER_RUN, true);
        }

        public void SetSortingOrder(int pSortingOrder)
        {
            // Box and text orders are taken from pSortingOrder + 1 upward, so all items draw above
            // the roller mesh.
            mMeshRenderer.sortingOrder = pSortingOrder;
            for (int indx = 0; indx < mRoulleteItems.Length; indx++)
            {
                mRoulleteItems[indx].SetSortingOrder(pSortingOrder + 1);
            }
        }

        public void DisplayRewards(bool pValue)
        {
            if (pValue)
            {
                if (mRewards == null)
                {
                    Debug.LogError("Rewards are null!");
                    return;
                }

                for (int indx = 0; indx < mRewards.Count; indx++)
                {
                    // Rewards beyond the number of item slots are not shown.
                    if (indx < mRoulleteItems.Length)
                    {
                        CasinoRewardDefinition reward = mRewards[indx];
                        RewardInfo rewardInfo = new RewardInfo(reward.rewardType, reward.rewardId, reward.rewardAmount, reward.rewardRarity, 0f);
                        mRoulleteItems[indx].Init(rewardInfo);
                    }
                }
            }
            else
            {
                foreach (var rouletteItem in mRoulleteItems)
                {
                    // Locked state: every slot shows the lock icon.
                    rouletteItem.Init(null);
                }
            }
        }

        private void OnAnimationEvent(TrackEntry trackEntry, Spine.Event e)
        {
            string eventName = e.Data.Name;
            switch (eventName)
            {
                case "c1":
                    mCurrentRewardIndex = 1;
                    mTotalLength--;
                    ReduceSpeed();
                    break;
                case "c2":
                    mCurrentRewardIndex = 2;
                    mTotalLength--;
                    ReduceSpeed();
                    break;
                case "c3":
                    mCurrentRewardIndex = 3;
                    mTotalLength--;
                    ReduceSpeed();
                    break;
                case "c4":
                    mCurrentRewardIndex = 4;
                    mTotalLength--;
                    ReduceSpeed();
                    break;
                case "c5":
                    mCurrentRewardIndex = 5;
                    mTotalLength--;
                    ReduceSpeed();
                    break;
                case "c6":
                    mCurrentRewardIndex = 6;
                    mTotalLength--;
                    ReduceSpeed();
                    break;
                case "c7":
                    mCurrentRewardIndex = 7;
                    mTotalLength--;
                    ReduceSpeed();
                    break;
                case "c8":
                    mCurrentRewardIndex = 8;
                    mTotalLength--;
                    ReduceSpeed();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs on every slot event but changes nothing when the roulette is idle.
        /// </summary>
        private void ReduceSpeed()
        {
            if (!isRolling)
                return;

            // Braking starts once fewer than a quarter of the steps remain. With 32 steps that
            // means below 8, and from then on each event takes mStartSpeed/8 off the speed.
            float slowDownScale = mTotalLengthTemp / 4f;
            if (mTotalLength < slowDownScale)
            {
                if (slowDownScale > 0)
                    mCurrentSpeed -= mStartSpeed / slowDownScale;

                // Speed never drops below 0.1 until the step count reaches 0 or the speed goes
                // negative. At that point it becomes exactly 0, which is the condition for
                // stopping.
                if (mTotalLength == 0 || mCurrentSpeed < 0)
                {
                    mCurrentSpeed = 0;
                }
                else if (mCurrentSpeed < 0.1f)
                {
                    mCurrentSpeed = 0.1f;
                }
                mSkeletonAnimation.timeScale = mCurrentSpeed;

                if (mCurrentSpeed == 0)
                {
                    isRolling = false;
                    // The stop callback gets the reward of the slot whose event fired last, found
                    // through its 1-based index.
                    mOnStop.Raise(mRewards[mCurrentRewardIndex - 1]);
                }
            }
        }
    }
}
