/*
 * Adds an id to reward settings; the groups use it as each entry's data id.
 */
using System;

namespace BraleVex
{
    [Serializable]
    public class ChallengeDefinition : RewardDefinition
    {
        public int id;
    }
}
