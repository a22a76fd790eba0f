namespace BraleVex
{
    // The battle's one-shot sounds: with no audio device they end at once, and nothing is kept of them.
    public partial class SoundManager
    {
        public void PlaySkillSFX(SkillData pSkill)
        {
        }

        public void PlayCharacterAttackSFX(GameCharacterController pCharacter, AttackData pWeapon)
        {
        }

        public void PlayCharacterDamagedSFX(AttackInfo pInfo)
        {
        }
    }
}
