/*
 * Fills one group in the odds popup: it sets the "ROUND n" title and lays out one ratio row per
 * reward under the container.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utilities.Common;

namespace BraleVex.UI
{
    public class RouletteRatiosUIGroup : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI mTxtGroup;
        [SerializeField] private List<RouletteRewardRatio> mRewardsRatio;
        [SerializeField] private RectTransform mContainer;

        public void Init(int pGroupId, List<RouletteReward> pRewards)
        {
            mTxtGroup.text = "ROUND " + pGroupId;

            // Pooled rows from a previous Init are released before the list is filled again.
            mRewardsRatio.Free();
            foreach (var reward in pRewards)
            {
                // New rows are taken from the pool with the first list element as template, so the
                // list needs at least one row set up in the inspector.
                var ratio = mRewardsRatio.Obtain(mRewardsRatio[0], mContainer);
                ratio.Init(reward);
                ratio.SetActive(true);
            }
        }
    }
}
