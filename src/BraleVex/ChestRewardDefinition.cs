/*
 * Describes one weighted reward slot of a chest and rolls it. CalculateRewards makes `chance`
 * independent rolls; each one picks an index by weight from ratios and reads the reward id, amount
 * range and rarity at that index. When amountsMin, amountsMax or rewardRarities is shorter than
 * that index, the smallest value of that array is used instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    [System.Serializable]
    public class ChestRewardDefinition
    {
        public int id;
        public int chestId;
        public string name;
        public int chance;
        public int rewardType;
        public int[] rewardRarities;
        public int[] rewardIds;
        public int[] ratios;
        public int[] amountsMin;
        public int[] amountsMax;
        public string defaultDescription;

        public List<RewardInfo> CalculateRewards()
        {
            List<RewardInfo> rewardInfos = new List<RewardInfo>();
            // chance is a roll count, not a probability: chance 3 yields three RewardInfo entries.
            for (int i = 0; i < chance; i++)
            {
                float sumRatio = 0;
                for (int p = 0; p < ratios.Length; p++)
                {
                    sumRatio += ratios[p];
                }
                int matchIndex = -1;
                // Weighted pick: with ratios {1, 3} the sum is 4, and a random value below 1
                // selects index 0 while larger values select index 1, so index 1 wins about three
                // times in four.
                float randomValue = Random.Range(0, sumRatio);
                float probCursor = 0f;
                for (int p = 0; p < ratios.Length; p++)
                {
                    probCursor += ratios[p];
                    if (probCursor > randomValue)
                    {
                        matchIndex = p;
                        break;
                    }
                }

                int rewardId = rewardIds[matchIndex];
                // Missing per-index entries fall back to the lowest value of the whole array.
                int min = amountsMin.Length > matchIndex ? amountsMin[matchIndex] : GetLowest(amountsMin);
                int max = amountsMax.Length > matchIndex ? amountsMax[matchIndex] : GetLowest(amountsMax);
                int rank = rewardRarities.Length > matchIndex ? rewardRarities[matchIndex] : GetLowest(rewardRarities);
                // The int overload of Random.Range excludes its upper bound, hence max + 1 so that
                // the amount can equal amountsMax.
                rewardInfos.Add(new RewardInfo(rewardType, rewardId, Random.Range(min, max + 1), rank, 0));
            }
            return rewardInfos;
        }

        /// <summary>
        /// Returns the first id regardless of the weights.
        /// </summary>
        public int GetMainRewardId()
        {
            return rewardIds[0];
        }

        private int GetLowest(int[] array)
        {
            int lowest = array[0];
            for(int i = 0; i < array.Length; i++)
            {
                if(array[i] < lowest)
                {
                    lowest = array[i];
                }
            }
            return lowest;
        }

        private int GetHighest(int[] array)
        {
            int highest = array[0];
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] > highest)
                {
                    highest = array[i];
                }
            }
            return highest;
        }
    }
}
