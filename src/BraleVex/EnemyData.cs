/*
 * Implements the hero data interface for one enemy type, so its stats are queried like a hero's.
 * Level and World are set through setConfig and feed LogicGeneral, which computes HP, damage and
 * bounty from this object; attribute values grow linearly with level. Artifact bonuses from the
 * current game mode and buffs from live heroes adjust HP and bounty. Members for skins, rarity,
 * rank and skill points return fixed values.
 */
using System;
using System.Collections.Generic;

using ralderix;
using UnityEngine;

namespace BraleVex
{
    public class EnemyData : IHeroData
    {
        public int ID
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public int Type
        {
            get; set;
        }

        public int Level
        {
            get; private set;
        }

        public int World
        {
            get; set;
        }

        public List<Attribute> Attributes
        {
            get; set;
        }

        public EnemyData(int pId, string pName, int pType, List<AttributeParse> pAttributes)
        {
            ID = pId;
            Name = pName;
            Type = pType;
            Attributes = new List<Attribute>();
            // Attribute entries are copied from the parsed definitions in order; a null
            // pAttributes list throws here.
            for (int i = 0, count = pAttributes.Count; i < count; i++)
            {
                Attributes.Add(new Attribute(pAttributes[i].id, pAttributes[i].value));
            }
            // Enemies start at level 1 until setConfig or a level method changes it.
            Level = 1;
        }

        public int getId()
        {
            return ID;
        }

        public Attribute GetAttribute(int attributeId, bool pCheckLevelCondition = true)
        {
            var vAttributes = Attributes;
            for (var vIndex = 0; vIndex < vAttributes.Count; vIndex++)
            {
                var vAttribute = vAttributes[vIndex];
                if (vAttribute.id == attributeId)
                {
                    // With the level check on, a matching id whose unlock level is above the
                    // current level is skipped and the scan moves on to later entries with the
                    // same id; the first that passes is returned, otherwise null.
                    if (!pCheckLevelCondition || (pCheckLevelCondition && getLevel() >= vAttribute.unlock))
                    {
                        return vAttribute;
                    }
                }
            }

            return null;
        }

        public float GetAttributeValue(int pAttributeId, bool pCheckLevelCondition = true)
        {
            var vAttribute = GetAttribute(pAttributeId, pCheckLevelCondition);
            if (vAttribute != null)
            {
                // The value grows by increase for each level above 1. E.g. value 10 and increase 2
                // at level 5 give 10 + 4 × 2 = 18; at level 1 it is the base value.
                return float.Parse(vAttribute.value.ToString()) + (getLevel() - 1) * vAttribute.increase;
            }

            return 0;
        }

        public SkinData GetEquipedSkin()
        {
            return null;
        }

        public void EquipSkin(int pSkinId)
        {

        }

        public string getName()
        {
            return Name;
        }

        public Sprite GetIcon()
        {
            return null;
        }

        public int getRarity()
        {
            return -1;
        }

        public int getLevel()
        {
            return Level;
        }

        public bool isBoss()
        {
            return Type == EnemyType.BOSS;
        }

        public void setLevel(int pLevel)
        {
            Level = pLevel;
        }

        public void setConfig(int pLevel, int pWorld)
        {
            Level = pLevel;
            World = pWorld;
        }

        public bool levelUp()
        {
            Level++;
            return true;
        }

        public void levelUpTo(int pLevel)
        {
            Level = pLevel;
        }

        public int getHeroType()
        {
            return HeroType.ENEMY;
        }

        public int getBigLevel(int pLevel)
        {
            // Forwards to LogicGeneral with a fixed second argument of 1.
            return LogicGeneral.getBigLevel(pLevel, 1);
        }

        public BuffData getArtifactBonus()
        {
            // The bonus comes from the current game mode's artifact manager, split between boss
            // and normal enemies; without a manager it is BuffData.ZERO.
            var vArtifactGroup = GameData.getInstance().CurrentGameMode().getArtifactManager();
            if (vArtifactGroup != null)
            {
                if (!isBoss())
                {
                    return vArtifactGroup.getNormalEnemyArtifactBonus();
                }
                else
                {
                    return vArtifactGroup.getEnemyBossArtifactBonus();
                }
            }

            return BuffData.ZERO;
        }

        public int rank
        {
            get { return 0; }
        }

        public int skillPoint
        {
            get { return 0; }
        }

        public bool SpendSkillPoint(int number)
        {
            return false;
        }

        public BigNumberAlpha getHP()
        {
            return getHpByLevel(getLevel());
        }

        public BigNumberAlpha getHpByLevel(int pLevel)
        {
            int vLevel = pLevel;
            // World, not a value derived from pLevel, is passed as the big level, so setConfig
            // must have run for the current world to apply.
            int vBigLevel = World;
            var vReturn = LogicGeneral.getValue(this, GearType.HP, vLevel, vBigLevel);
            // The artifact bonus for these ids is negated before it is applied, so a positive
            // bonus lowers enemy HP; a zero bonus leaves the base value.
            float vBonusEnemyHp = getArtifactBonus().getAttribute(new int[] { 109, 110 });
            if (vBonusEnemyHp != 0)
            {
                vReturn = LogicGeneral.calcBuffValue(vReturn, -vBonusEnemyHp);
            }
            return vReturn;
        }

        public BigNumberAlpha getDamage(bool isMelee)
        {
            return getDamageByLevel(isMelee, getLevel());
        }

        public BigNumberAlpha getDamageByLevel(bool isMelee, int pLevel)
        {
            int vLevel = pLevel;
            int vBigLevel = World;
            // Melee and ranged damage read different gear types from LogicGeneral.
            int vGearType = isMelee ? GearType.MELEE_DMG : GearType.RANGE_DMG;
            return LogicGeneral.getValue(this, vGearType, vLevel, vBigLevel);
        }

        public BigNumberAlpha getLevelUpCost(int pLevel)
        {
            return null;
        }

        public BigNumberAlpha getBounty(WaveData pWave)
        {
            return getBountyByLevel(getLevel(), pWave);
        }

        public BigNumberAlpha getBountyByLevel(int pLevel, WaveData pWave)
        {
            int vLevel = pLevel;
            int vBigLevel = World;
            // Bounty is built in two buff passes: first the artifact and gold-enemy bonus, then
            // the summed bonus of alive equipped heroes, each applied by calcBuffValue only when
            // non-zero.
            var vOutcome = LogicGeneral.getValue(this, GearType.BOUNTY, vLevel, vBigLevel);
            var vArtifactBonus = getArtifactBonus();
            float vBonusBounty = vArtifactBonus.getAttribute(new int[] { 118, 100 });
            var vGameManager = GameManager.instance;
            if (ID == MasterData.ENEMY_GOLD)
            {
                float vTmpBonus;
                if (vGameManager)
                {
                    var vFrankie = vGameManager.getHero(MasterData.HERO_FRANKIE);
                    if (vFrankie && vFrankie.getCharacterState().isAlive())
                    {
                        // The FRANKIE hero adds its gold-enemy percentage only while it exists and
                        // is alive.
                        vBonusBounty += vFrankie.getData().GetAttributeValue(DataId.FRANKIE_BUFF_GOLD_ENEMY_PERCENT);
                    }
                }

                vTmpBonus = vArtifactBonus.getAttribute(DataId.ARTIFACT_GOLD_ENEMY_BONUS_GOLD);
                if (pWave != null ? pWave.isGoldWave() : false)
                {
                    vTmpBonus += vArtifactBonus.getAttribute(DataId.ARTIFACT_GOLD_WAVE_BONUS_GOLD);
                }

                // A positive gold bonus multiplies the accumulated bonus rather than adding to it.
                // E.g. an artifact bonus of 0.2 plus 0.3 from the hero gives 0.5, and a gold bonus
                // of 2 turns that into 1.0; without a positive gold bonus the 0.5 is used as it
                // is.
                if (vTmpBonus > 0)
                {
                    vBonusBounty *= vTmpBonus;
                }
            }

            if (vBonusBounty != 0)
            {
                vOutcome = LogicGeneral.calcBuffValue(vOutcome, vBonusBounty);
            }

            // Each alive equipped hero's HERO_ENEMY_PERCENT_GOLD attribute is summed, and the
            // total is applied to the already buffed bounty instead of being added to the earlier
            // bonus.
            float vBonusEnemyBounty = 0;
            if (vGameManager)
            {
                var vModeData = GameData.getInstance().CurrentGameMode();
                var vNumHeroes = vModeData.getTotalEquippedHeroes();
                for (int i = 0; i < vNumHeroes; i++)
                {
                    int vHeroType = vModeData.getEquippedHeroIdAt(i);
                    var heroController = vGameManager.getHero(vHeroType);
                    if (heroController && heroController.getCharacterState().isAlive())
                    {
                        vBonusEnemyBounty += heroController.getData().GetAttributeValue(DataId.HERO_ENEMY_PERCENT_GOLD);
                    }
                }
            }

            if (vBonusEnemyBounty != 0)
            {
                vOutcome = LogicGeneral.calcBuffValue(vOutcome, vBonusEnemyBounty);
            }
            return vOutcome;
        }

        public int getBountyCoinQuantity()
        {
            // The gold-enemy check comes first, so a gold enemy gets the 10 to 15 range even if it
            // is also a boss; bosses get 3 to 6 and other enemies 1 to 2, with the bounds handled
            // as MathUtils.random treats them.
            if (ID == MasterData.ENEMY_GOLD)
            {
                return MathUtils.random(10, 15);
            }
            else if (isBoss()) {
                return MathUtils.random(3, 6);
            }

            return MathUtils.random(1, 2);
        }
    }
}
