/*
 * Loads every hero from "Data/Heroes" into a list and also registers each one in a child DataGroup
 * with id 0, so getHero can look heroes up by id. The other methods filter, sort, count, pick from
 * or update heroes by walking that list. prestige and levelUpAllUnlockHeroToLevel return the group
 * for chaining.
 */
using System.Collections.Generic;
using ralderix;
using Utilities.Common;

namespace BraleVex
{
    public class HeroesGroup : DataGroup
    {
        private List<HeroData> mHeroesList;
        private DataGroup mHeroGroup;

        public HeroesGroup(int pId)
            : base(pId)
        {
            mHeroesList = new List<HeroData>();
            mHeroGroup = this.addData(new DataGroup(0));

            HeroesDataParser.parser("Data/Heroes", mHeroesList);

            for (int i = 0; i < mHeroesList.Count; i++)
            {
                mHeroGroup.addData(mHeroesList[i]);
            }
        }

        /// <summary>
        /// Without the filter, returns the internal list itself and sorts it in place when asked,
        /// so the order persists for later calls. With the filter, returns a new list of unlocked
        /// heroes. Sorting puts unlocked heroes first, then orders by id.
        /// </summary>
        public List<HeroData> GetHeroes(bool pSorted = false, bool pOnlyUnlocked = false)
        {
            if (!pOnlyUnlocked)
            {
                if (pSorted)
                {
                    mHeroesList.Sort();
                }
                return mHeroesList;
            }
            else
            {
                List<HeroData> heroes = new List<HeroData>();
                foreach (var hero in mHeroesList)
                {
                    if (hero.isUnlocked())
                    {
                        heroes.Add(hero);
                    }
                }
                if (pSorted)
                {
                    heroes.Sort();
                }
                return heroes;
            }

        }

        public HeroData getHero(int pId)
        {
            return mHeroGroup.getDataById<HeroData>(pId);
        }

        public int getTotalHeroUnlocked()
        {
            int hero = 0;
            for (int i = 0; i < mHeroesList.Count; i++)
            {
                if (mHeroesList[i].isUnlocked())
                {
                    hero++;
                }

            }
            return hero;
        }


        public List<HeroData> getUnlockedHeroes()
        {
            List<HeroData> heroes = new List<HeroData>();
            for (int i = 0; i < mHeroesList.Count; i++)
            {
                if (mHeroesList[i].isUnlocked())
                {
                    heroes.Add(mHeroesList[i]);
                }

            }
            return heroes;
        }

        /// <summary>
        /// Gives the shards to every hero with a matching id; an unknown id changes nothing.
        /// </summary>
        internal void AddHeroCard(int pId, int amount)
        {
            for (int j = 0; j < mHeroesList.Count; j++)
            {
                HeroData hero = mHeroesList[j];
                if (hero.getId() == pId)
                {
                    hero.collectCard(amount);
                }
            }
        }

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so each index is equally likely. With the
        /// filter, returns null when no hero is unlocked.
        /// </summary>
        internal HeroData GetRandomHero(bool pOnlyUnlocked = false)
        {
            if (pOnlyUnlocked)
            {
                List<HeroData> list = new List<HeroData>();
                foreach (var hero in mHeroesList)
                {
                    if (hero.isUnlocked())
                    {
                        list.Add(hero);
                    }
                }
                if (list.Count > 0)
                {
                    return list[UnityEngine.Random.Range(0, list.Count)];
                }

                return null;
            }
            return mHeroesList[UnityEngine.Random.Range(0, mHeroesList.Count)];
        }

        public HeroesGroup prestige() {
            foreach (var hero in mHeroesList)
            {
                hero.prestige();
            }
            return this;
          }

        /// <summary>
        /// levelUpTo ignores targets at or below a hero's current level, so no hero is lowered.
        /// </summary>
        public HeroesGroup levelUpAllUnlockHeroToLevel(int pLevel)
        {
            foreach (var hero in mHeroesList)
            {
                if (hero.isUnlocked())
                {
                    hero.levelUpTo(pLevel);
                }
            }
            return this;
        }

        /// <summary>
        /// Returns the first match in the current list order, which a sorted GetHeroes call may
        /// have changed.
        /// </summary>
        public HeroData FindHeroHasEnoughShards()
        {
            for (int i = 0; i < mHeroesList.Count; i++)
            {
                if (mHeroesList[i].EnoughShardForNextRank())
                {
                    return mHeroesList[i];
                }
            }
            return null;
        }
    }
}
