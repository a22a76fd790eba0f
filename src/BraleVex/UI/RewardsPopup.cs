/*
 * Lists the given rewards, one pooled display per reward, each placed under the parent of the
 * list's first display, so the serialized list needs at least one entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities.Common;

namespace BraleVex.UI
{
    public class RewardsPopup : BraleVexBasePanel
    {
        [SerializeField] private List<RewardDisplay> mRewardDisplays;

        // The rewards are collected already: the popup only shows them.
        public void SetRewards(List<RewardInfo> pRewards)
        {
            // The pool is freed before new displays are obtained.
            mRewardDisplays.Free();
            foreach (RewardInfo reward in pRewards)
            {
                RewardDisplay display = mRewardDisplays.Obtain(mRewardDisplays[0].transform.parent);
                display.Init(reward);
            }
        }
    }
}
