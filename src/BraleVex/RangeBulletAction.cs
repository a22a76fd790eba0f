/*
 * Holds what a projectile does on a target hit or ground hit, and which list it searches for
 * targets. RangeBulletDamage applies the stored attack info and shows a hit effect;
 * RangeBulletHeal heals and searches its own side's army instead of opponents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ralderix;

namespace BraleVex {
	public class RangeBulletAction {
		public Action<ProjectileBulletController, GameCharacterController> hitTargetAction;
		public Action<ProjectileBulletController> hitGroundAction;
		public AttackInfo attackInfo;

		public RangeBulletAction (AttackInfo pAttackInfo) {
			attackInfo = pAttackInfo;
			// Binding the virtual methods here means a subclass's overrides are what the bullet
			// invokes; the public fields can still be replaced per instance.
			hitTargetAction = onHitTarget;
			hitGroundAction = onHitGround;
		}

		protected virtual void onHitTarget (ProjectileBulletController pBullet, GameCharacterController pTarget) {

		}

		protected virtual void onHitGround (ProjectileBulletController pBullet) {

		}

		public virtual List<GameCharacterController> getTargetList (GameCharacterController pHero) {
			return pHero.getOpponentArmy ();
		}
	}

	public class RangeBulletDamage : RangeBulletAction {
		public RangeBulletDamage (AttackInfo pAttackInfo) : base (pAttackInfo) {

		}

		protected override void onHitTarget (ProjectileBulletController pBullet, GameCharacterController pTarget) {
			// The same AttackInfo instance is passed on every hit of a piercing bullet.
			pTarget.getHit (attackInfo);
			pBullet.showHitFx (pTarget, false);
		}
	}

	public class RangeBulletHeal : RangeBulletAction {
		private BigNumberAlpha mHpQuantity;

		public RangeBulletHeal (AttackInfo pAttackInfo, BigNumberAlpha pValue) : base (pAttackInfo) {
			mHpQuantity = pValue;
		}

		protected override void onHitTarget (ProjectileBulletController pBullet, GameCharacterController pTarget) {
			pTarget.getHealthController ().healQuantity (mHpQuantity);
			pTarget.showPassiveBuffFx ("def");
		}

		/// <summary>
		/// Heal bullets collide with allies, because ProjectileBulletController takes its candidate
		/// list from this method.
		/// </summary>
		public override List<GameCharacterController> getTargetList (GameCharacterController pHero) {
			return pHero.getMySideArmy ();
		}
	}
}
