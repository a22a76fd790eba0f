/*
 * Adds per-rank counts of normal and mythical artifact slots to the magic lab building, read at
 * the current rank or at any given rank.
 */
namespace BraleVex
{
    public class BuildingMagicLabData : BuildingData
    {
        private int[] mArtifactSlot;
        private int[] mMythicalArtifactSlot;

        public BuildingMagicLabData(int pId, string pNameKey, int[] pCost, int[] pBuildTime, BuildingData.BuildingRequirement[] pUnlockCondition, int[] pArtifactSlot, int[] pMythicalArtifactSlot, bool pUnlockByDefault, bool pUnlockByPay) : 
            base(pId, pNameKey, pCost, pBuildTime, pUnlockCondition, pUnlockByDefault, pUnlockByPay)
        {
            mArtifactSlot = pArtifactSlot;
            mMythicalArtifactSlot = pMythicalArtifactSlot;
        }

        public int GetMaxNormalSlot()
        {
            return GetMaxNormalSlotAtRank(rank);
        }

        /// <summary>
        /// Rank 0 or less gives 0, rank r reads entry r − 1, and ranks past the table clamp to the
        /// last entry: with {2, 4}, rank 1 gives 2 and rank 7 gives 4.
        /// </summary>
        public int GetMaxNormalSlotAtRank(int pRank)
        {
            if (pRank <= 0)
            {
                //default slot
                return 0;
            }
            else if (pRank > mArtifactSlot.Length)
            {
                return mArtifactSlot[mArtifactSlot.Length - 1];
            }
            
            return mArtifactSlot[pRank - 1];
        }

        public int GetMaxMythSlot()
        {
            return GetMaxMythSlotAtRank(rank);
        }

        /// <summary>
        /// Same mapping and clamping as the normal slots, over the mythical table.
        /// </summary>
        public int GetMaxMythSlotAtRank(int pRank)
        {
            if (pRank <= 0)
            {
                //default slot
                return 0;
            }
            else if (pRank > mMythicalArtifactSlot.Length)
            {
                return mMythicalArtifactSlot[mMythicalArtifactSlot.Length - 1];
            }

            return mMythicalArtifactSlot[pRank - 1];
        }
    }
}
