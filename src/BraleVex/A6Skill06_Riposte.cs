/*
 * Passive counter. A blocked melee weapon hit that did not come from a skill may, by chance, send
 * the same damage back to the attacker.
 */
namespace BraleVex
{
    public class A6Skill06_Riposte : BasePassiveSkillBehavior
    {
        protected override void onSkillCastEventHandle(string pAnimationName, string pEventName)
        {
        }

        protected override bool hasTarget()
        {
            return false;
        }

        public override UnityEngine.Rect getEffectRange()
        {
            UnityEngine.Vector3 rPos = getCharacter().transform.position;
            return new UnityEngine.Rect(rPos.x, rPos.y, 0f, 0f);
        }

        public override void onGetHit(AttackInfo pInfo, bool pBlocked)
        {
            if (isEnable() && !getCharacter().getHealthController().isOutOfHp() && pBlocked && !pInfo.fromSkill && pInfo.weapon != null && pInfo.weapon.isMelee())
            {
                GameCharacterController rKiller = pInfo.killer;
                // The roll is attribute 191 out of 100. rKiller is tested through its bool
                // conversion.
                if (rKiller && ralderix.MathUtils.randomChance(GetAttributeValue(191), 100f))
                {
                    // The returned hit is marked fromSkill and carries no weapon. If the attacker
                    // also has this skill, the counter fails the checks above and cannot trigger a
                    // second riposte.
                    AttackInfo rInfo = new AttackInfo()
                    {
                        killer = getCharacter(),
                        damage = pInfo.damage,
                        fromSkill = true
                    };
                    rKiller.getHit(rInfo);
                }
            }
        }
    }
}
