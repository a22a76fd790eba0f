/*
 * After a blocked hit that was not from a skill, and while its owner still has health, it may
 * strike back at the attacker with the owner's main damage. The chance is attribute 73 percent.
 * The counter is flagged fromSkill, so it cannot itself trigger another block counter.
 */
namespace BraleVex
{
    public class A4Skill11_BlockCounter : BasePassiveSkillBehavior
    {
        public override void onGetHit(AttackInfo pInfo, bool pBlocked)
        {
            if (isEnable() && pBlocked && !pInfo.fromSkill && !getCharacter().getHealthController().isOutOfHp())
            {
                GameCharacterController rKiller = pInfo.killer;
                if (rKiller && ralderix.MathUtils.randomChance(GetAttributeValue(73), 100f))
                {
                    rKiller.getHit(new AttackInfo()
                    {
                        killer = getCharacter(),
                        damage = getCharacter().getMainDamage(),
                        fromSkill = true
                    });
                }
            }
        }
    }
}
