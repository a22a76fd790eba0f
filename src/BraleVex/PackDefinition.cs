/*
 * Serializable bundle definition that BundleData reads for its icon, activity and rewards.
 * GetMainReward returns the first reward entry, or null for an empty list, and BundleData checks
 * that entry's type for skin rewards.
 */
using System;
using System.Collections.Generic;

namespace BraleVex
{
    [Serializable]
    public class PackDefinition : ConsumableItemDefinition, IComparable<PackDefinition>
    {
        public int showType;
        public string packageId;
        public bool active;
        public string iconName;
        public int tabEvent;
        public List<PackRewardDefinition> rewards;

        public int CompareTo(PackDefinition other)
        {
            return base.CompareTo(other);
        }

        public PackRewardDefinition GetMainReward()
        {
            if(rewards.Count > 0)
            {
                return rewards[0];
            }
            return null;
        }
    }
}
