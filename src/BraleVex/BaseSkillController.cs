/*
 * Builds a character's skill set from its hero type and id. Allies with a listed id get eleven
 * behaviours in a fixed order, each paired by index with the SkillData the skill tree returns for
 * that id. Listed enemies get a single automatic skill. Other ids and hero types get nothing, and
 * onSkillPostEquip runs after every refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using ralderix;
namespace BraleVex 
{
public class BaseSkillController : SkillController
{
	/// <summary>
	/// onSkillPostEquip runs even when the hero type matches neither case, so subclasses get the
	/// hook on every refresh.
	/// </summary>
	public override void refreshEquip(CharacterData pCharacterData)
    {
        int characterId = pCharacterData.getId();
        switch (pCharacterData.getHeroData().getHeroType())
        {
            case HeroType.ALLIES:
                this.equipAlliesSkill(characterId);
                break;
            case HeroType.ENEMY:
                this.equipEnemySkill(characterId);
                break;
        }
        onSkillPostEquip();
    }

    /// <summary>
    /// Each listed ally id maps to an array of eleven behaviours whose position fixes which
    /// SkillData each one receives. An unlisted id leaves skills null, and nothing is equipped.
    /// </summary>
    private void equipAlliesSkill(int pCharacterId)
    {
        SkillBehavior[] skills = null;
        switch (pCharacterId)
        {
            case AllyCharacterID.A_1A:
                skills = new SkillBehavior[]{
                    new A1Skill01_HealingFairy(),
                    new A1Skill02_LivingArmor(),
                    new A1Skill03_FairyDust(),
                    new A1Skill04_Thorns(),
                    new A1Skill05_DustSpreading(),
                    new A1Skill06_FairyBlessing(),
                    new A1Skill07_FaerieFire(),
                    new A1Skill08_NatureProtection(),
                    new A1Skill09_FairyTrick(),
                    new A1Skill10_FairyBond(),
                    new A1Skill11_EntanglingVines()
                };
                break;
            case AllyCharacterID.A_2A:
                skills = new SkillBehavior[]{
                    new A2Skill01_Sniper(),
                    new A2Skill02_Buckshot(),
                    new A2Skill03_AnimedShot(),
                    new A2Skill04_ArmorBullet(),
                    new A2Skill05_SpreadFire(),
                    new A2Skill06_HeadShot(),
                    new A2Skill07_QuickReload(),
                    new A2Skill08_CarefulAim(),
                    new A2Skill09_FixBayonet(),
                    new A2Skill10_LongBarrel(),
                    new A2Skill11_QuickFeet()
                };
                break;
            case AllyCharacterID.A_3A:
                skills = new SkillBehavior[]{
                    new A3Skill01_Hex(),
                    new A3Skill02_Charm(),
                    new A3Skill03_PotionBrew(),
                    new A3Skill04_EverlastingLove(),
                    new A3Skill05_CounterMagic(),
                    new A3Skill06_PowerOfLove(),
                    new A3Skill07_Vulnerability(),
                    new A3Skill08_Curse(),
                    new A3Skill09_PotentMixture(),
                    new A3Skill10_SpellCharning(),
                    new A3Skill11_Prophecy()
                };
                break;
            case AllyCharacterID.A_4A:
                skills = new SkillBehavior[]{
                    new A4Skill01_HolySword(),
                    new A4Skill02_ShieldBash(),
                    new A4Skill03_PiercingStrike(),
                    new A4Skill04_ShieldMastery(),
                    new A4Skill05_DivineBlessing(),
                    new A4Skill06_ProtectLadies(),
                    new A4Skill07_CleaveAttack(),
                    new A4Skill08_Gallantry(),
                    new A4Skill09_PowerfullLunge(),
                    new A4Skill10_ShinningArmor(),
                    new A4Skill11_BlockCounter()
                };
                break;
            case AllyCharacterID.A_5A:
                skills = new SkillBehavior[]{
                    new A5Skill01_Rage(),
                    new A5Skill02_Pounce(),
                    new A5Skill03_Roar(),
                    new A5Skill04_Hook(),
                    new A5Skill05_ThickFur(),
                    new A5Skill06_CounterPunch(),
                    new A5Skill07_Anger(),
                    new A5Skill08_SelfControl(),
                    new A5Skill09_Resilence(),
                    new A5Skill10_PackLeader(),
                    new A5Skill11_LionCourage()
                };
                break;
            case AllyCharacterID.A_6A:
                skills = new SkillBehavior[]{
                    new A6Skill01_EnGrade(),
                    new A6Skill02_SnackTime(),
                    new A6Skill03_CallGift(),
                    new A6Skill04_ProteinRich(),
                    new A6Skill05_LavishGift(),
                    new A6Skill06_Riposte(),
                    new A6Skill07_FootWork(),
                    new A6Skill08_ChinArmor(),
                    new A6Skill09_Cuteness(),
                    new A6Skill10_DeadlyHunter(),
                    new A6Skill11_TalkingRich()
                };
                break;
            case AllyCharacterID.A_7A:
                skills = new SkillBehavior[]{
                    new A7Skill01_BigBangShot(),
                    new A7Skill02_GrapeShot(),
                    new A7Skill03_SmokeBomb(),
                    new A7Skill04_ExplosiveShell(),
                    new A7Skill05_HeavyBall(),
                    new A7Skill06_BigBlast(),
                    new A7Skill07_Ballistics(),
                    new A7Skill08_ShellShock(),
                    new A7Skill09_TearGas(),
                    new A7Skill10_BurningOil(),
                    new A7Skill11_ArmorBreak()
                };
                break;
            case AllyCharacterID.A_8A:
                skills = new SkillBehavior[]{
                    new A8Skill01_RainArrow(),
                    new A8Skill02_PoisonArrow(),
                    new A8Skill03_TakeAim(),
                    new A8Skill04_ParalyzingPoison(),
                    new A8Skill05_LegShot(),
                    new A8Skill06_AcidicPoison(),
                    new A8Skill07_ArmShot(),
                    new A8Skill08_HunterInstinct(),
                    new A8Skill09_PurseShot(),
                    new A8Skill10_WellPrepared(),
                    new A8Skill11_MultiShot()
                };
                break;
        }
        // Null entries in the array are skipped, but they still use up their index in the skill
        // data list.
        if (skills != null)
        {
            List<SkillData> listSkillData = GameData.getInstance().skillTreeGroup.GetSkills(pCharacterId);
            for (int i = 0, size = skills.Length; i < size; i++)
            {
                SkillBehavior skill = skills[i];
                if (skill != null)
                {
                    // The i-th behaviour takes the i-th SkillData, so this array order must match
                    // the order GetSkills returns. A shorter list makes the indexer throw.
                    skill.setSkillData(listSkillData[i]);
                    // Only the behaviours at index 1 and 2 are set to auto; all others are not.
                    skill.setAuto(i == 1 || i == 2); //extra skill
                    equipSkill(skill);
                }
            }
        }
    }

    /// <summary>
    /// The enemy's single SkillData is fetched before the id check. Only three enemy ids get a
    /// behaviour, always set to auto.
    /// </summary>
    private void equipEnemySkill(int pCharacterId)
    {
        SkillData skillData = GameData.getInstance().skillTreeGroup.GetEnemySkill(pCharacterId);
        switch (pCharacterId)
        {
            case EnemyCharacterID.E_5A:
                // setAuto and setSkillData return the behaviour, so the configured instance is
                // what gets equipped.
                equipSkill(new E5Skill01_Teetotum().setAuto(true).setSkillData(skillData));
                break;
            case EnemyCharacterID.E_10A:
                equipSkill(new E10Skill01_StoneGaze().setAuto(true).setSkillData(skillData));
                break;
            case EnemyCharacterID.E_15A:
                equipSkill(new E15Skill01_Fireball().setAuto(true).setSkillData(skillData));
                break;
        }
    }

    /// <summary>
    /// Hook for subclasses, called after equipping finishes.
    /// </summary>
    protected virtual void onSkillPostEquip()
    {
    }
}	
}
