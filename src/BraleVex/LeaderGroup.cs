/*
 * Loads leader definitions from a JSON text resource and keeps one LeaderData per entry,
 * registered under a child group and listed in file order. The other methods look leaders up by
 * id, filter the unlocked ones and apply prestige or level changes to all of them. prestige and
 * levelUpAllUnlockHeroToLevel return the group so calls can be chained.
 */
using ralderix;

namespace BraleVex
{
    public class LeaderGroup : DataGroup
    {
        const string FILE_PATH = "Data/Kings";
        DataGroup mLeaderGroup;

        protected System.Collections.Generic.List<LeaderData> mLeaders;

        public LeaderGroup(int pId) : base(pId)
        {
            mLeaderGroup = addData(new DataGroup(0));

            LeaderDefinition[] definitions = JsonHelper.getJsonArray<LeaderDefinition>(ParserUtils.getTextContent(FILE_PATH, true));

            mLeaders = new System.Collections.Generic.List<LeaderData>();
            if (definitions != null)
            {
                for (int i = 0; i < definitions.Length; i++)
                {
                    LeaderData leader = new LeaderData(definitions[i].id, definitions[i]);
                    mLeaderGroup.addData(leader);
                    mLeaders.Add(leader);
                }
            }
        }

        public System.Collections.Generic.List<LeaderData> GetLeaders() { return mLeaders; }

        /// <summary>
        /// Returns a new list in file order.
        /// </summary>
        public System.Collections.Generic.List<LeaderData> GetUnlockedLeaders()
        {
            System.Collections.Generic.List<LeaderData> unlockedLeaders =
                new System.Collections.Generic.List<LeaderData>();
            for (int i = 0; i < mLeaders.Count; i++)
            {
                if (mLeaders[i].isUnlocked())
                {
                    unlockedLeaders.Add(mLeaders[i]);
                }
            }

            return unlockedLeaders;
        }

        /// <summary>
        /// Does not stop at the first match, so every leader with this id is unlocked.
        /// </summary>
        public void UnlockLeader(int pLeaderId)
        {
            for (int i = 0; i < mLeaders.Count; i++)
            {
                if (mLeaders[i].getId() == pLeaderId)
                {
                    mLeaders[i].unlock();
                }
            }
        }

        /// <summary>
        /// Returns the first leader with the id, or null.
        /// </summary>
        public LeaderData GetLeader(int pId)
        {
            foreach (LeaderData leader in mLeaders)
            {
                if (leader.getId() == pId)
                {
                    return leader;
                }
            }

            return null;
        }

        public LeaderGroup prestige()
        {
            foreach (LeaderData leader in mLeaders)
            {
                leader.prestige();
            }
            return this;
        }

        /// <summary>
        /// Leaders that are still locked are skipped; each unlocked one is passed to levelUpTo with
        /// the same level.
        /// </summary>
        public LeaderGroup levelUpAllUnlockHeroToLevel(int pLevel)
        {
            foreach (LeaderData leader in mLeaders)
            {
                if (leader.isUnlocked())
                {
                    leader.levelUpTo(pLevel);
                }
            }
            return this;
        }
    }
}
