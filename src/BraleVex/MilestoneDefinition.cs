/*
 * Serialized milestone settings. Instances compare by stage, which orders milestone lists in
 * ascending stage.
 */
using System;

namespace BraleVex
{
    [Serializable]
    public class MilestoneDefinition : ChallengeDefinition, IComparable<MilestoneDefinition>
    {
        public string unitBigNumber;
        public int stage;
        public bool visible;

        public int CompareTo(MilestoneDefinition other)
        {
            return stage.CompareTo(other.stage);
        }
    }
}
