/*
 * Game event carrying the SkillData of an upgraded skill in a public field.
 */
using ralderix;

namespace BraleVex
{
    public class CharacterSkillUpgrade : GameEvent
    {
        public SkillData skill;

        public CharacterSkillUpgrade(SkillData pSkill)
        {
            this.skill = pSkill;
        }
    }
}
