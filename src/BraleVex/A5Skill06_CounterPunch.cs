/*
 * When a melee hit that was not from a skill lands while the owner still has health, it may strike
 * the attacker back with the owner's main damage. The chance is attribute 81 percent, and no block
 * is needed. The counter is flagged fromSkill, so it cannot start a chain of counters.
 */
namespace BraleVex
{
    public class A5Skill06_CounterPunch : BasePassiveSkillBehavior
    {
        public override void onGetHit(AttackInfo pInfo, bool pBlocked)
        {
            if (isEnable() && !pInfo.fromSkill && pInfo.weapon != null && pInfo.weapon.isMelee() && !getCharacter().getHealthController().isOutOfHp())
            {
                GameCharacterController rKiller = pInfo.killer;
                if (rKiller && ralderix.MathUtils.randomChance(GetAttributeValue(81), 100f))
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
