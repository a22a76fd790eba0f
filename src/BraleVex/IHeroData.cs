/*
 * The common read and level-up surface for heroes, leaders and enemies, so one piece of code can
 * handle all of them. GameModeData.HasUpgradableHero relies on it to hold equipped heroes and the
 * king in one list and check each one's getLevel and getLevelUpCost against the base currency.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
    /// <summary>What the battle and the panels read from a hero, a leader (king) or an enemy.</summary>
    public interface IHeroData
    {
        int getId();
        string getName();
        int getLevel();
        int getHeroType();
        int getRarity();
        int rank { get; }
        int skillPoint { get; }
        int getBigLevel(int pLevel);
        Attribute GetAttribute(int attributeId, bool pCheckLevelCondition = true);
        float GetAttributeValue(int pAttributeId, bool pCheckLevelCondition = true);
        BuffData getArtifactBonus();
        SkinData GetEquipedSkin();
        void EquipSkin(int pSkinId);
        Sprite GetIcon();
        BigNumberAlpha getHP();
        BigNumberAlpha getHpByLevel(int pLevel);
        BigNumberAlpha getDamage(bool isMelee);
        BigNumberAlpha getDamageByLevel(bool isMelee, int pLevel);
        BigNumberAlpha getLevelUpCost(int pLevel);
        BigNumberAlpha getBounty(WaveData pWave);
        BigNumberAlpha getBountyByLevel(int pLevel, WaveData pWave);
        int getBountyCoinQuantity();
        bool SpendSkillPoint(int number);
        void levelUpTo(int pLevel);
    }
}
