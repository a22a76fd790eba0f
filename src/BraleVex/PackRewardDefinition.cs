/*
 * A pack's reward row: the inherited reward fields plus its own id and the owning packId.
 */
using System;

namespace BraleVex
{
    [Serializable]
    public class PackRewardDefinition : RewardDefinition
    {
        public int id;
        public int packId;
    }
}
