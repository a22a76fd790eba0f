/*
 * Spreads part of each melee hit to nearby enemies. When the owner releases melee damage at a
 * target, every other targetable enemy whose collision rectangle touches an ellipse (attribute 36)
 * around that target is struck. Each of them takes attribute 53 as a percentage of the hit's
 * damage, dealt with the same weapon.
 */
namespace BraleVex
{
    public class A4Skill07_CleaveAttack : BasePassiveSkillBehavior
    {
        public override bool onReleaseDamage(ref AttackInfo pInfo, AttackTactics pAttackTactics)
        {
            if (isEnable() && pInfo.weapon != null && pInfo.weapon.isMelee() && pAttackTactics.target != null)
            {
                GameCharacterController rThis = getCharacter();
                GameCharacterController rTarget = pAttackTactics.target;
                // The percentage is taken of the outgoing hit's damage, not of the owner's main
                // damage, so the splash follows whatever that hit already carries.
                ralderix.BigNumberAlpha rDamage = LogicGeneral.calcPercentage(pInfo.damage, GetAttributeValue(53));
                UnityEngine.Vector2 rRange = LogicGeneral.getEllipseRange(GetAttributeValue(36));
                UnityEngine.Vector3 rCenter = rTarget.transform.position;
                var rEnemyArmy = rThis.getOpponentArmy();
                for (int i = rEnemyArmy.Count - 1; i >= 0; i--)
                {
                    GameCharacterController rEnemy = rEnemyArmy[i];
                    // The main target is excluded, so it is not struck twice by one attack.
                    if (rEnemy != rTarget && rEnemy.canBeTarget(rThis.getCharacterType())
                        && ralderix.MathUtils.intersectOrOverlapEllipseRectangle(rCenter, rRange.x, rRange.y, rEnemy.getCollisionRect()))
                    {
                        rEnemy.getHit(new AttackInfo()
                        {
                            killer = rThis,
                            damage = rDamage,
                            weapon = pInfo.weapon
                        });
                    }
                }
            }
            return false;
        }
    }
}
