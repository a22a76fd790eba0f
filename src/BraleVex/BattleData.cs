/*
 * Serializable definitions for battles, rule values, dungeon levels and battle rewards, plus
 * BattleData, a DataGroup node that wraps one BattleDefinition. The base BattleData reports every
 * battle as unlocked and hands back the definition's reward list whatever the first-time flag is.
 * DungeonData overrides both behaviours.
 */
using ralderix;
using System.Collections.Generic;

namespace BraleVex
{
    [System.Serializable]
    public class BattleDefinition
    {
        public int id;
        public List<BattleRewardDefinition> rewards;
    }

    [System.Serializable]
    public class BattleRule
    {
        public int id;
        public float value;
    }

    [System.Serializable]
    public class DungeonDefinition : BattleDefinition
    {
        public int startingKingLevel;
        public int startingHeroLevel;
        public int numberOfHeroes;
        public int startingEnemyLevel;
        public int numberOfStage;
        public int levelPerStage;
        public int[] enemyComposition;
        public int time;
        public int[] rules;
    }


    [System.Serializable]
    public class BattleRewardDefinition : RewardDefinition
    {
        public int id;
        public int battleId;
        public bool firstTime;
    }

    public class BattleData : DataGroup
    {
        public BattleDefinition baseData { get; private set; }


        public BattleData(int pId, BattleDefinition pBaseData) : base(pId)
        {
            baseData = pBaseData;
        }

        public virtual bool IsUnlocked()
        {
            return true;
        }

        /// <summary>
        /// pFistTime has no effect here. The returned list is the definition's own List object, so
        /// a caller that changes it changes the definition's rewards too.
        /// </summary>
        public virtual List<BattleRewardDefinition> GetRewards(bool pFistTime)
        {
            return baseData.rewards;
        }
    }
}
