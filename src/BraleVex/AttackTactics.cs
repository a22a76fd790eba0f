/*
 * A plan built by findAttackTactics: target, weapon, standing position, the distance used to
 * compare plans, and whether the target is already in range. clone copies the fields, so target
 * and weapon references are shared.
 */
using UnityEngine;
using ralderix;
namespace BraleVex 
{
public class AttackTactics
{
    public GameCharacterController target;
	public AttackData weapon;
    public Vector3 moveToPosition;
    public float distance;
    public bool inAttackRange;

    public AttackTactics clone()
    {
        return new AttackTactics()
        {
            target = target,
            weapon = weapon,
            moveToPosition = moveToPosition,
            distance = distance,
            inAttackRange = inAttackRange,
        };
    }
}
}
