/*
 * Loads casino rewards from a JSON text resource, groups them by rank, sorts each group and picks
 * a reward by a weighted random draw over the group's ratios. The group also stores tickets, a
 * usage counter, the number of roulettes for the next spin, an unlocked flag and a free-spin
 * timer. The roulette count returns to 1 whenever a StartNewDayEvent is raised, for example by
 * CheckinGroup.StartNewDay. GetRollingCost charges currency only when tickets do not cover every
 * roulette.
 */
using System;
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex {
    [Serializable]
    public class CasinoRewardDefinition : RewardDefinition, IComparable<CasinoRewardDefinition> {
        public int id;
        public int rank;
        public float ratio;

        /// <summary>
        /// Sorts higher ranks first and, within a rank, higher ratios first.
        /// </summary>
        public int CompareTo(CasinoRewardDefinition other) {
            if (rank == other.rank) return other.ratio.CompareTo(ratio);
            return other.rank.CompareTo(rank);
        }
    }

    public class CasinoGroup : DataGroup {
        private const string FILE_PATH = "Data/CasinoRewards";

        private IntegerData mCasinoTicket, mUsageCount, mNumberOfRoulettes;
        public Dictionary<int, List<CasinoRewardDefinition>> rewardsDict;
        public int CasinoTicket { get { return mCasinoTicket.getValue(); } }
        public int UsageCount { get { return mUsageCount.getValue(); } }
        public int NumberOfRoulettes { get { return mNumberOfRoulettes.getValue(); } }
        public TimerTask freeSpinTimer { get; private set; }
        private BoolData mUnlocked;
        public bool Unlocked { get { return mUnlocked.getValue(); } }
        /// <summary>
        /// Child ids 1 to 5 tell the stored values apart within the group; the roulette count
        /// starts at 1.
        /// </summary>
        public CasinoGroup(int pId) : base(pId) {
            mCasinoTicket = addData(new IntegerData(1));
            freeSpinTimer = addData(new TimerTask(2, RGame.getInstance().getTimerTaskManager()));
            mUsageCount = addData(new IntegerData(3));
            mNumberOfRoulettes = addData(new IntegerData(4, 1));
            mUnlocked = addData(new BoolData(5));
            rewardsDict = new Dictionary<int, List<CasinoRewardDefinition>>();
            List<CasinoRewardDefinition> rewardDefinitions = JsonHelper.getJsonList<CasinoRewardDefinition>(ParserUtils.getTextContent(FILE_PATH));

            // Builds one list per rank, creating the list the first time that rank appears.
            foreach (CasinoRewardDefinition reward in rewardDefinitions) {
                if (rewardsDict.ContainsKey(reward.rank)) {
                    rewardsDict[reward.rank].Add(reward);
                } else {
                    rewardsDict.Add(reward.rank, new List<CasinoRewardDefinition>());
                    rewardsDict[reward.rank].Add(reward);
                }
            }
            // Each list holds a single rank, so the sort orders it by ratio from high to low.
            foreach (KeyValuePair<int, List<CasinoRewardDefinition>> rewardLayer in rewardsDict) {
                rewardLayer.Value.Sort();
            }

            RGame.addListener<StartNewDayEvent>(OnStartNewDay);
        }

        void OnStartNewDay(StartNewDayEvent e) {
            mNumberOfRoulettes.setValue(1);
        }

        public void AddCasinoTicket(int pQuantity) {
            mCasinoTicket.addValue(pQuantity);
        }

        public float GetFreeSpinCooldown() {
            return freeSpinTimer.getRemainSeconds();
        }

        /// <summary>
        /// 86400 seconds is one day.
        /// </summary>
        public void CooldownFreeSpin() {
            freeSpinTimer.start(86400);
        }

        public void ResetFreeSpinCooldown() {
            freeSpinTimer.start(3);
        }

        /// <summary>
        /// Searches every rank linearly and returns null when no reward has the id.
        /// </summary>
        public CasinoRewardDefinition GetReward(int pId) {
            foreach (KeyValuePair<int, List<CasinoRewardDefinition>> rewardLayer in rewardsDict) {
                foreach (CasinoRewardDefinition reward in rewardLayer.Value) {
                    if (reward.id == pId) {
                        return reward;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// An unknown rank gives a new empty list, so RandomReward then returns null.
        /// </summary>
        public List<CasinoRewardDefinition> GetRewards(int pRank) {
            if (rewardsDict.ContainsKey(pRank)) {
                return rewardsDict[pRank];
            }
            return new List<CasinoRewardDefinition>();
        }

        public CasinoRewardDefinition RandomReward(int pRank) {
            List<CasinoRewardDefinition> rewards = GetRewards(pRank);
            int randomId = RandomReward(rewards);
            if (randomId >= 0 && randomId < rewards.Count) {
                return rewards[randomId];
            }
            return null;
        }

        /// <summary>
        /// Draws an integer in [0, truncated total) and returns the first index whose running ratio
        /// sum exceeds the draw. With ratios 50, 30 and 20 the total is 100; a draw of 60 passes
        /// 50, then 80 &gt; 60 picks index 1. Returns -1 when no running sum exceeds the draw, for
        /// example on an empty list.
        /// </summary>
        public int RandomReward(List<CasinoRewardDefinition> pRewards) {
            float totalWeight = 0;
            foreach (CasinoRewardDefinition reward in pRewards) {
                totalWeight += reward.ratio;
            }
            int randNum = UnityEngine.Random.Range(0, (int)totalWeight);
            float weight = 0f;
            for (int i = 0; i < pRewards.Count; i++) {
                weight += pRewards[i].ratio;
                if (weight > randNum)
                    return i;
            }
            return -1;
        }

        public void Spin(bool pUseTicket) {
            if (pUseTicket) mCasinoTicket.addValue(-1);
            mUsageCount.addValue(1);
        }

        public void SetNumberOfRoulette(int pValue) {
            mNumberOfRoulettes.setValue(pValue);
        }

        /// <summary>
        /// Spinning is free when tickets cover every roulette. Otherwise every roulette is priced,
        /// whatever the ticket count, so 3 roulettes cost 50 + 75 + 100 = 225.
        /// </summary>
        public int GetRollingCost() {
            if (CasinoTicket >= NumberOfRoulettes) return 0;
            int totalCost = 0;
            for (int i = 0; i < NumberOfRoulettes; i++) {
                //50, 75, 100, 125...
                int spinCost = 50 + 25 * i;
                totalCost += spinCost;
            }
            return totalCost;
        }

        public void UnlockFeature() {
            mUnlocked.setValue(true);
        }
    }
}
