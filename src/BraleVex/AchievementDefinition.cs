/*
 * Serialized achievement settings read from JSON: base count and its grow rule, tier cap, reward
 * growth, counter type, condition number, big-number units and an optional target id, where -1
 * means no target.
 */
using System;

namespace BraleVex
{
    [Serializable]
    public class AchievementDefinition : ChallengeDefinition
    {
        public string name;
        public string description;
        public int count;
        public int growType;
        public int grow;
        public int maxBreak;
        public int rewardGrowType;
        public int rewardGrow;
        public bool resetWhenBreak;
        public int countType = 0;
        public int conditionNumber;
        public int conditionNumberGrow;
        public string growUnitBigNumber;
        public string targetUnitBigNumber;
        public int targetId = -1;
    }
}
