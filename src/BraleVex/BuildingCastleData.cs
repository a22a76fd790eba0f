/*
 * Adds a per-rank cap on offline seconds to the castle building.
 */
namespace BraleVex
{
    public class BuildingCastleData : BuildingData
    {
        public int[] maxOfflineSeconds;

        public BuildingCastleData(int pId, string pNameKey, int[] pCost, int[] pBuildTime, int[] pMaxOfflineSeconds, 
            BuildingData.BuildingRequirement[] pUnlockCondition, bool pUnlockByDefault, bool pUnlockByPay) : 
            base(pId, pNameKey, pCost, pBuildTime, pUnlockCondition, pUnlockByDefault, pUnlockByPay)
        {
            this.maxOfflineSeconds = pMaxOfflineSeconds;
        }

        public int GetMaxOfflineSeconds()
        {
            return GetMaxOfflineSeconds(rank);
        }

        /// <summary>
        /// Unlike the slot tables elsewhere, rank r reads entry r directly; negative ranks and
        /// ranks past the table fall back to 4 × 3600 = 14400 seconds.
        /// </summary>
        public int GetMaxOfflineSeconds(int pRank)
        {
            if (pRank >= 0 && pRank < maxOfflineSeconds.Length)
            {
                return maxOfflineSeconds[pRank];
            }
            else
            {
                return 4 * 3600;
            }
        }
    }
}
