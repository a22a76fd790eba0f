/*
 * Fills the odds popup with one group for each roulette found in the casino reward dictionary, in
 * the order the dictionary enumerates. For each roulette it copies the rewards, turns their raw
 * weights into percentages and passes them to the next free group, together with the rank of the
 * roulette's first reward. Roulettes that have no rewards take no group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities.Common;

namespace BraleVex.UI
{
    public class CasinoRatioDetailPopup : BraleVexBasePanel
    {
        [SerializeField] private List<RouletteRatiosUIGroup> mRouletteGroups;
        [SerializeField] private RectTransform mGroupsContainer;

        internal override void Init()
        {
            int indexGroup = 0;
            foreach (var roulette in GameData.getInstance().casinoGroup.rewardsDict)
            {
                List<RouletteReward> tRewards = new List<RouletteReward>();
                float ratioSum = 0f;
                foreach (var item in roulette.Value)
                {
                    // ratioSum is the total of the raw weights and is used as the denominator
                    // below.
                    ratioSum += item.ratio;
                    tRewards.Add(new RouletteReward(item.rewardType, item.rewardId, item.rewardAmount, item.rewardRarity, item.ratio));
                }

                foreach (var item in tRewards)
                {
                    // A weight becomes its share of the total, rounded to 2 decimals. Weights 1
                    // and 3 give 25 and 75. Because of the rounding, the shown figures may not add
                    // up to exactly 100.
                    item.ratio = (float)Math.Round((item.ratio / ratioSum) * 100f, 2);
                }

                if (tRewards.Count > 0)
                {
                    mRouletteGroups[indexGroup].Init(roulette.Value[0].rank, tRewards);
                    mRouletteGroups[indexGroup].SetActive(true);
                    // indexGroup moves forward only for roulettes that have rewards, so filled
                    // groups stay contiguous from the start of the list.
                    indexGroup++;
                }
            }
        }
    }
}
