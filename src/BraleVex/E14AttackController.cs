/*
 * Picks where a hit lands: melee uses the base position, ranged hits the target's transform
 * position.
 */
using UnityEngine;

namespace BraleVex
{
	public class E14AttackController : BaseAttackController
	{
		protected override Vector3 getHitPosition(GameCharacterController pTarget, InGameFx pHitFx, bool pMelee)
		{
			if (pMelee) {
				return base.getHitPosition (pTarget, pHitFx, pMelee);
			}
			else
			{
				return pTarget.transform.position;
			};
		}
	}
}
