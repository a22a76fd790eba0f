using System.Reflection;

namespace BraleVex
{
    // The battle's one-shot sounds, as their argument implies: a skill's own sound (the SoundIDs.SOUND_SKILL_ of
    // its name; a general spell for a skill that has none), a melee swing or a shot, a melee or a ranged hit.
    public partial class SoundManager
    {
        public void PlaySkillSFX(SkillData pSkill)
        {
            // Looks for the field SOUND_SKILL_ plus the name in upper case with spaces as
            // underscores: "Fire Ball" looks for SOUND_SKILL_FIRE_BALL. Without such a field it
            // plays the general spell.
            FieldInfo tSound = typeof(SoundIDs).GetField("SOUND_SKILL_" + pSkill.baseData.name.ToUpperInvariant().Replace(' ', '_'));
            PlaySFX(tSound != null ? (int)tSound.GetValue(null) : SoundIDs.SOUND_BATTLE_GENERAL_SPELL, true);
        }

        public void PlayCharacterAttackSFX(GameCharacterController pCharacter, AttackData pWeapon)
        {
            PlaySFX(pWeapon.isMelee() ? SoundIDs.SOUND_BATTLE_GENERAL_SLASH : SoundIDs.SOUND_BATTLE_GENERAL_ARROW_FLY, true);
        }

        public void PlayCharacterDamagedSFX(AttackInfo pInfo)
        {
            PlaySFX(pInfo.weapon.isMelee() ? SoundIDs.SOUND_BATTLE_GENERAL_SMASH : SoundIDs.SOUND_BATTLE_GENERAL_PIERCE, true);
        }
    }
}
