/*
 * Builds the battle state as a DataGroup tree. Child 1 holds one DungeonData per level, made from
 * the DungeonLevels and DungeonRewards JSON text resources. Child 2 holds one TicketData per arena
 * mode. The constructor loads dungeons and rules before it registers the tickets. The dungeon
 * getters look levels up by id or by insertion order. The ticket methods forward to the TicketData
 * whose child id is the mode value.
 */
using ralderix;
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    public class BattleGroup : DataGroup
    {
        private DataGroup mTicketTimerGroup;
        private DataGroup mDungeonLevelsGroup;
        public List<BattleRule> rules;

        public BattleGroup(int pId) : base(pId)
        {
            // Ids 1 and 2 tell the two subgroups apart inside this group.
            mDungeonLevelsGroup = this.addData<DataGroup>(new DataGroup(1));
            mTicketTimerGroup = this.addData<DataGroup>(new DataGroup(2));
            InitDungeonMode();

            // Each mode gets a maximum of 3 tickets, a 3600-second refill countdown and 3 starting
            // tickets. The enum value becomes the child id that every ticket method below passes
            // to getDataById.
            mTicketTimerGroup.addData<TicketData>(new TicketData((int)ARENA_MODE.DUNGEON, 3, 3600, 3));
            mTicketTimerGroup.addData<TicketData>(new TicketData((int)ARENA_MODE.ADVENTURE, 3, 3600, 3));
            mTicketTimerGroup.addData<TicketData>(new TicketData((int)ARENA_MODE.ANTIHERO, 3, 3600, 3));
        }

        private void InitDungeonMode()
        {
            var json = ParserUtils.getTextContent("Data/DungeonLevels", true);
            var levels = JsonHelper.getJsonList<DungeonDefinition>(json);
            json = ParserUtils.getTextContent("Data/DungeonRewards", true);
            var rewards = JsonHelper.getJsonList<BattleRewardDefinition>(json);

            for (int i = 0; i < levels.Count; i++)
            {
                var level = levels[i];
                level.rewards = new List<BattleRewardDefinition>();

                // Walking the reward list backwards lets matched entries be removed without
                // skipping the next index. Each reward goes to at most one level, and later levels
                // scan a shorter list.
                for (int j = rewards.Count - 1; j >= 0; j--)
                {
                    if (level.id == rewards[j].battleId)
                    {
                        level.rewards.Add(rewards[j]);
                        rewards.Remove(rewards[j]);
                    }
                }

                // Matches were collected back to front, so reversing restores file order. For
                // example, rewards at indices 2 and 5 are added as 5, 2 and end up as 2, 5.
                level.rewards.Reverse();
                var data = new DungeonData(level.id, level);
                // Levels are added in file order, and GetNextDungeon and getDataByIndex follow
                // that order rather than ids.
                mDungeonLevelsGroup.addData<DungeonData>(data);
            }

            json = ParserUtils.getTextContent("Data/DungeonRules", true);
            // GetBattleRule searches this list linearly and returns null when no rule has the id.
            rules = JsonHelper.getJsonList<BattleRule>(json);
        }

        public DungeonData GetDungeon(int pId)
        {
            return mDungeonLevelsGroup.getDataById<DungeonData>(pId);
        }

        public List<DungeonData> GetDungeonLevels()
        {
            var ret = new List<DungeonData>();
            foreach(var data in mDungeonLevelsGroup.getChildDatas())
            {
                // The cast holds because InitDungeonMode adds only DungeonData to this subgroup.
                ret.Add((DungeonData)data);
            }
            return ret;
        }

        /// <summary>
        /// A null argument yields the first level. Otherwise the level is matched by reference, and
        /// the one after it is returned. The last level, or a level not in the group, yields null.
        /// With 3 levels, a match at i = 2 gives i + 1 = 3 &gt; 2, so the result is null.
        /// </summary>
        public DungeonData GetNextDungeon(DungeonData pDungeon)
        {
            if (pDungeon != null)
            {
                var childs = mDungeonLevelsGroup.getChildDatas();
                var count = childs.Count;
                for (int i = 0; i < count; i++)
                {
                    if (pDungeon == childs[i])
                    {
                        if (i + 1 > count - 1)
                            return null;

                        return mDungeonLevelsGroup.getDataByIndex<DungeonData>(i + 1);
                    }
                }

                return null;
            }

            return mDungeonLevelsGroup.getDataByIndex<DungeonData>(0);
        }

        public BattleRule GetBattleRule(int pRule)
        {
            foreach (var rule in rules)
            {
                if (rule.id == pRule)
                    return rule;
            }
            return null;
        }

        /// <summary>
        /// All ticket calls require pMode to be one of the three modes registered in the
        /// constructor.
        /// </summary>
        public void AddTicket(int pMode, int pValue)
        {
            mTicketTimerGroup.getDataById<TicketData>(pMode).Add(pValue);
        }

        public int GetTotalTicket(int pMode)
        {
            return mTicketTimerGroup.getDataById<TicketData>(pMode).Quantity;
        }

        public bool PayTicket(int pMode, int pValue = 1)
        {
            return mTicketTimerGroup.getDataById<TicketData>(pMode).Pay(pValue);
        }

        public bool CanPayTicket(int pMode, int pValue = 1)
        {
            return mTicketTimerGroup.getDataById<TicketData>(pMode).CanPay(pValue);
        }

        public void UnlockMode(int pMode)
        {
            mTicketTimerGroup.getDataById<TicketData>(pMode).Unlock();
        }

        public bool IsModeUnlocked(int pMode)
        {
            return mTicketTimerGroup.getDataById<TicketData>(pMode).UnlocUed;
        }
    }
}
