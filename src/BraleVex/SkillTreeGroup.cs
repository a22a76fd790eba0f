/*
 * Loads hero and enemy skill definitions from text assets, builds SkillData objects, and indexes
 * hero skills by hero id in load order. Per hero, the first skill loaded is ultimate and the first
 * three are active. Prerequisites come from slot chains searched among skills already loaded, so
 * an earlier slot must appear earlier in the file to be linked. Enemy skills go in a separate list
 * keyed by enemy id, start at level 1 and have no rank or prerequisite. Prestige resets hero
 * skills only.
 */
using System.Collections.Generic;
using ralderix;

namespace BraleVex
{
    public class SkillTreeGroup : DataGroup
    {
        private const string FILE_PATH = "Data/SkillTree";
        private DataGroup mSkillsGroup;
        private Dictionary<int, List<SkillData>> mSkillsDict;
        private List<SkillData> mEnemiesSkills;

        public SkillTreeGroup(int pId, GameData pGameData) : base(pId)
        {
            // Every hero skill is also registered in this child group.
            mSkillsGroup = addData(new DataGroup(0));
            SkillDefinition[] abilities = JsonHelper.getJsonArray<SkillDefinition>(ParserUtils.getTextContent(FILE_PATH));
            mSkillsDict = new Dictionary<int, List<SkillData>>();
            // Two upgrade chains sharing slot 0 as root: odd slots on one side, even slots on the
            // other; each slot requires the slot before it in its chain.
            int[] LeftSequence = new int[] { 0, 1, 3, 5, 7, 9 };
            int[] RightSequence = new int[] { 0, 2, 4, 6, 8, 10 };
            if (abilities != null)
            {
                HeroesGroup heroesGroup = pGameData.heroesGroup;
                for (int i = 0, count = abilities.Length; i < count; i++)
                {
                    SkillDefinition del = abilities[i];
                    int heroId = del.heroId;
                    List<SkillData> heroSkills = null;
                    if(!mSkillsDict.TryGetValue(heroId, out heroSkills))
                    {
                        heroSkills = new List<SkillData>();
                        mSkillsDict.Add(heroId, heroSkills);
                    }
                    // Count is taken before this skill is added, so list positions 0 to 2 are
                    // active and position 0 is ultimate.
                    del.activeOrPassive = heroSkills.Count < 3;
                    del.isUltimate = heroSkills.Count <= 0;
                    // Runs before the skill is added, so the lookup sees only this hero's earlier
                    // skills.
                    calcSkillRequirement(ref del, LeftSequence, RightSequence);
                    SkillData item = new SkillData(del.id, del);
                    item.SetOwer(heroesGroup.getHero(del.heroId), false);
                    mSkillsGroup.addData(item);
                    heroSkills.Add(item);
                }
            }

            mEnemiesSkills = new List<SkillData>();

            var definitions = JsonHelper.getJsonArray<SkillDefinition>(ParserUtils.getTextContent("Data/EnemySkills"));
            if(definitions != null)
            {
                EnemiesGroup enemies = pGameData.enemiesGroup;
                for(int i = 0, count = definitions.Length; i < count; i++)
                {
                    var def = definitions[i];
                    // Enemy skills are forced active with no rank or prerequisite gate, overriding
                    // whatever the file holds.
                    def.activeOrPassive = true;
                    def.rankRequirement = 0;
                    def.skillRequirement = -1;
                    // The skill id is the enemy id, which lets GetEnemySkill find it; with
                    // duplicates the first loaded wins.
                    SkillData skill = new SkillData(def.heroId, def);
                    skill.setLevel(1);
                    skill.SetOwer(enemies.getEnemyById(def.heroId), true);
                    mEnemiesSkills.Add(skill);
                }
            }
        }

        void calcSkillRequirement(ref SkillDefinition pSkilLDef, params int [][] pRequiments)
        {
            // A non-negative requirement from the file is kept as is.
            if(pSkilLDef.skillRequirement < 0)
            {
                for(int i = 0; i < pRequiments.Length; i++)
                {
                    int[] seq = pRequiments[i];
                    // Stops at index 1 because slot 0 heads both chains and has no predecessor;
                    // slot 0 falls through to -1. Example: slot 5 matches index 3 of the left
                    // chain, so the requirement is the skill at slot 3.
                    for(int j =seq.Length-1; j >= 1; j--)
                    {
                        if(pSkilLDef.skillSlot == seq[j])
                        {
                            int r = seq[j-1];
                            SkillData data = GetSkillAtSlot(pSkilLDef.heroId, r);
                            // If the predecessor slot has not been loaded for this hero, the skill
                            // gets no prerequisite.
                            pSkilLDef.skillRequirement = data != null ? data.getId(): -1;
                            return;
                        }
                    }
                }
                pSkilLDef.skillRequirement = -1;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, for an unknown hero.
        /// </summary>
        public List<SkillData> GetSkills(int pHeroId)
        {
            if (mSkillsDict.ContainsKey(pHeroId))
            {
                return mSkillsDict[pHeroId];
            }
            return null;
        }

        public SkillData GetSkill(int pHeroId, int pSkillId)
        {
            if (mSkillsDict.ContainsKey(pHeroId))
            {
                // Linear scan over the hero's skills; null if the hero or id is absent.
                foreach (SkillData skill in mSkillsDict[pHeroId])
                {
                    if (skill.getId() == pSkillId)
                    {
                        return skill;
                    }
                }
            }
            return null;
        }

        public SkillData GetSkillAtSlot(int pHeroId, int pSLot)
        {
            if (mSkillsDict.ContainsKey(pHeroId))
            {
                foreach (SkillData skill in mSkillsDict[pHeroId])
                {
                    // Returns the first skill in load order with this slot.
                    if (skill.baseData.skillSlot == pSLot)
                    {
                        return skill;
                    }
                }
            }
            return null;
        }

        public SkillData GetEnemySkill(int pHeroId)
        {
            foreach(var skill in mEnemiesSkills)
            {
                if(skill.getId() == pHeroId)
                {
                    return skill;
                }
            }
            return null;
        }

        public void prestige()
        {
            // Enemy skills are not reset here.
            foreach (var it in mSkillsDict)
            {
                foreach (SkillData skill in it.Value)
                {
                    skill.prestige();
                }
            }
        }

    }
}
