/*
 * Holds a skill definition read from JSON and wraps it in an upgradable per-hero skill whose
 * attributes are copied from the definition at construction. The owner and enemy flag come from
 * SetOwer. postLoad reads the enemy flag, and the unlock, upgrade and icon checks read the owner.
 * Prerequisites are found through the game data's skill tree group, using the owner's id and
 * skillRequirement. Descriptions fill a localized template with up to eight formatted attribute
 * values.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;

namespace BraleVex
{

    [System.Serializable]
    public class SkillDefinition
    {
        public int id;
        public string name;
        public int heroId;
        public int skillSlot;
        public int maxLevel;
        public int rankRequirement;
        public bool activeOrPassive;
        public bool isUltimate;
        public string description;

        /// <summary>
        /// -1 means no prerequisite skill; SkillTreeGroup derives a value from the slot sequences
        /// only while this is negative.
        /// </summary>
        public int skillRequirement = -1;

        /// <summary>
        /// Copied into the base class attribute list by the constructor, so this list must not be
        /// null.
        /// </summary>
        public List<AttributeParse> Attributes;
    }

    public class SkillData : UpgradableData
    {

        public SkillDefinition baseData { get; private set; }

        private IHeroData mOwner;
        private LocalizationGetter mLocalization;
        private bool mEnemy;
        private GameData GameData { get { return GameData.getInstance(); } }

        /// <summary>
        /// Icon lookup result, -1 until GetIcon first resolves it.
        /// </summary>
        int mIconIndex = -1;

        public SkillData(int pId, SkillDefinition pBaseData) : base(pId)
        {
            baseData = pBaseData;

            mAttributes = new List<Attribute>();
            for (int i = 0, count = baseData.Attributes.Count; i < count; i++)
            {
                var att = baseData.Attributes[i];
                mAttributes.Add(new Attribute(att.id, att.value, att.unlock, att.increase));
            }
        }

        public override void postLoad()
        {
            base.postLoad();
            if (!mEnemy)
            {
                // Enemy skills keep mLocalization null, so the description methods rely on this
                // only for hero skills.
                mLocalization = new LocalizationGetter("HERO_SKILL_DESCRIPTION_" + getId(), "");
            }
        }

        public void SetOwer(IHeroData pOwer, bool pEnemy)
        {
            mEnemy = pEnemy;
            mOwner = pOwer;
        }

        public IHeroData GetOwner()
        {
            return mOwner;
        }

        public bool IsMaxLevel()
        {
            return getLevel() >= baseData.maxLevel;
        }

        public bool IsUnlock() {
            // Only rank is checked here; the prerequisite skill is checked by IsUnlockInGame and
            // CanUpgrade.
            return GetOwner().rank >= baseData.rankRequirement;
        }

        public bool IsUnlockInGame() {
            if (IsUnlock())
            {
                // A missing prerequisite, such as skillRequirement -1, counts as met; otherwise
                // the prerequisite needs at least level 1.
                SkillData data = this.GameData.skillTreeGroup.GetSkill(GetOwner().getId(), baseData.skillRequirement);
                return data == null || data.getLevel() > 0;
            }
            return false;
        }

        public bool CanUpgrade()
        {
            
            int rank = GetOwner().rank;
            int skillPoint = GetOwner().skillPoint;
            SkillData preData = this.GameData.skillTreeGroup.GetSkill(GetOwner().getId(), baseData.skillRequirement);
            // Example: rank 3 with requirement 2, one skill point, prerequisite at level 1, and
            // level 2 of max 5 gives true; zero points gives false.
            return rank >= baseData.rankRequirement && skillPoint > 0 && (preData == null || preData.getLevel() > 0) && getLevel() < getMaxLevel();
        }

        public override bool levelUp()
        {
            if(!CanUpgrade())
            {
                return false;
            }
            // The point is spent only after CanUpgrade has confirmed a free point and a level
            // below the maximum.
            GetOwner().SpendSkillPoint(1);
            return base.levelUp();
        }

        public Sprite GetIcon()
        {
            if (mEnemy)
            {
                return null;
            }

            if (mIconIndex == -1)
            {
                // Ids and slots are zero-based but names are one-based and two-digit, so hero 4
                // slot 0 gives "skill_05_01".
                string hero = (GetOwner().getId() + 1).ToString().PadLeft(2,'0');
                string slot = (baseData.skillSlot+1).ToString().PadLeft(2, '0');
                string name = string.Format("skill_{0}_{1}", hero, slot);
                // Stored so later calls skip the name lookup.
                mIconIndex = GeneralSetting.instance.GetSkillIconIndex(name);
                return GeneralSetting.instance.GetSkillIcon(mIconIndex);
            }
            return GeneralSetting.instance.GetSkillIcon(mIconIndex);
        }

       public int getMaxLevel()
        {
            return baseData.maxLevel;
        }

        public string GetName()
        {
            if (string.IsNullOrEmpty(baseData.name))
            {
                return "NO NAME";
            }

            return baseData.name;
        }

        public bool isActiveType()
        {
            return baseData.activeOrPassive;
        }
        public override string GetBonusDescription(bool pCheckLevelCondition, bool pShowIncrease = false)
        {
            List<Attribute> atts = getAttributes();
            // Eight slots for template placeholders {0} to {7}; more than eight attributes would
            // overflow this array.
            string[] values = new string[] { "", "", "", "", "", "", "", "" };
            for (int i = 0; i < atts.Count; i++)
            {
                var att = atts[i];
                string vs = "";
                // Locked attributes leave an empty string in their slot, so later attributes keep
                // their placeholder index.
                if (!pCheckLevelCondition || (pCheckLevelCondition && getLevel() >= att.unlock))
                {
                    float value = att.GetValue(getLevel());
                    float increase = att.increase;
                    if (!IsMaxLevel() && increase != 0 && pShowIncrease)
                    {
                        // Example: value 10 and increase 2 give "10" followed by green "(+2)"; a
                        // negative increase supplies its own minus sign.
                        vs = string.Format("{0}<color=#009438FF>({1}{2})</color>", value, increase > 0 ? "+" : "", increase);
                    }
                    else
                    {
                        vs = string.Format("{0}", value);
                    }
                }
                values[i] = vs;
            }

            return string.Format(mLocalization.Get(), values);
        }

        public override string GetBonusDescription(int pLevel, bool pShowIncrease = false)
        {
            List<Attribute> atts = getAttributes();
            string[] values = new string[] { "", "", "", "", "", "", "", "" };
            for (int i = 0; i < atts.Count; i++)
            {
                var att = atts[i];
                string vs = "";
                if (pLevel >= att.unlock)
                {
                    float value = att.GetValue(pLevel);
                    float increase = att.increase;
                    // The max-level test uses the current level, not pLevel.
                    if (!IsMaxLevel() && increase != 0 && pShowIncrease)
                    {
                        vs = string.Format("{0}<color=#009438FF>({1}{2})</color>", value, increase > 0 ? "+" : "", increase);
                    }
                    else
                    {
                        vs = string.Format("{0}", value);
                    }
                }
                values[i] = vs;
            }

            return string.Format(mLocalization.Get(), values);
        }

        public void prestige()
        {
            // Locked skills keep their level; unlocked ones reset to 0.
            if (IsUnlock())
            {
                setLevel(0);
            }
        }

        public bool IsEnemySkill()
        {
            return mEnemy;
        }

    }
}
