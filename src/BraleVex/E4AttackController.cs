/*
 * For ranged weapons, plays a bullet effect and delays damage until the effect's callback.
 */
using UnityEngine;

namespace BraleVex
{
	public class E4AttackController : BaseAttackController
	{
		public override void releaseDamage (AttackInfo pInfo, AttackTactics pAttackTactics)
		{
			if (pAttackTactics != null) {
				AttackData wAttack = pAttackTactics.weapon;
				GameCharacterController wTarget = pAttackTactics.target;

				if (wAttack.isRange ()) {
					FxE4RangeBullet wRangeBullet = InGameFxManager.getInstance ().obtainFx<FxE4RangeBullet>();

					if (wRangeBullet != null) {
						// Base damage runs inside the callback, when showFx invokes it.
						wRangeBullet.showFx (getCharacter (), wTarget, delegate {
							base.releaseDamage(pInfo, pAttackTactics);
						});
					}

					// Returning here stops damage from also being released right away below.
					return;
				}
			}

			// Reached when there are no tactics or the weapon is not ranged.
			base.releaseDamage (pInfo, pAttackTactics);
		}
	}
}
