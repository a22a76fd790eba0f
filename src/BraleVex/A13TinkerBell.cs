/*
 * Runs a companion character that hovers over its owner, switches to guarding a hit ally and
 * splits incoming damage with that ally, for as long as its lifetime lasts. setUp stores the
 * owner, the shared list this companion is removed from when killed, and the lifetime, then snaps
 * it over the owner. After onItemObtain subscribes it to hit events, onAnCharacterGetHit picks the
 * first eligible same-type ally and registers with it. updateBattleLogic then acts on state 0
 * (hovering at the owner), state 1 (moving toward an anchor) or state 2 (hovering at the protected
 * ally). onItemFree and OnDestroy remove the hit listener again.
 */
using System.Collections.Generic;
using UnityEngine;
using ralderix;

namespace BraleVex {
	public class A13TinkerBell : GameCharacterController {
		private GameCharacterController mOwer;
		private GameCharacterController mProtectedTarget;
		private List<A13TinkerBell> mTinkerList;
		private float mExistsSecondsRemain;
		private Vector3 mCenterDeviation;
		private Vector2 mEllipseSize;
		private float mSpeed;
		private float mAngle;
		/// <summary>
		/// The center offset is random up to 0.2 on each axis, and the Vector2 becomes a Vector3
		/// with z 0; the initial flyingAround call with zero elapsed time snaps it straight over
		/// the owner.
		/// </summary>
		public A13TinkerBell setUp (GameCharacterController pOwer, List<A13TinkerBell> pList, float pExistSeconds) {
			mOwer = pOwer;
			mTinkerList = pList;
			mExistsSecondsRemain = pExistSeconds;
			setCharacterReady (true).setInsideGameView (true);
			mEllipseSize = new Vector2 (1 + MathUtils.random (0, 0.2f), 0.5f + MathUtils.random (0, 0.2f));
			mCenterDeviation = new Vector2 (MathUtils.random (0, 0.2f), MathUtils.random (0, 0.2f));

			mAngle = MathUtils.random (0, 360);

			flyingAround (mOwer, 0);

			getZOrderController ().setDeviation (new Vector3 (0, -5, 0));
			return this;
		}

		/// <summary>
		/// Example: a target at (2,0,0) with a touch rect 1.5 high and an offset of (0.1,0.05)
		/// gives an anchor at (2.1,1.55,0), just above the target's head.
		/// </summary>
		private Vector3 getTargetAnchorPoint (GameCharacterController pTarget) {
			return pTarget.transform.position + new Vector3 (0, pTarget.getTouchRect ().height, 0) + mCenterDeviation;

		}

		void OnDestroy () {
			// Removing the listener is skipped when no RGame instance exists any more.
			if (RGame.getInstance () != null) {
				RGame.removeListener<GameCharacterGetHit> (onAnCharacterGetHit);
			}
		}

		public override GameCharacterController setCharacterType (GameCharacterType pCharacterType) {
			GameCharacterController result = base.setCharacterType (pCharacterType);
			// Only slot 5 (the run slot in AnimCfg) is filled, with "skillRun"; every other slot
			// is null, so AnimCfg.get returns null for them.
			getAnimationController ().setAnimCfg (new AnimCfg (null, null, null, null, null, "skillRun", null, null, null));
			return result;
		}

		/// <summary>
		/// Base onKilled is not called; the companion only drops its ally and leaves the owner's
		/// shared list.
		/// </summary>
		protected override void onKilled (GameCharacterController pKiller) {
			releaseProtectTarget ();
			mTinkerList.Remove (this);
		}

		public override void onItemObtain () {
			base.onItemObtain ();
			mProtectedTarget = null;
			RGame.addListener<GameCharacterGetHit> (onAnCharacterGetHit);
		}

		public override void onItemFree () {
			base.onItemFree ();
			releaseProtectTarget ();
			RGame.removeListener<GameCharacterGetHit> (onAnCharacterGetHit);
		}

		/// <summary>
		/// The countdown and all behaviour run only while lifetime remains; once it reaches zero,
		/// onDeath is called once and later frames skip the whole block.
		/// </summary>
		protected override void updateBattleLogic (float pSecondsElapsed) {
			base.updateBattleLogic (pSecondsElapsed);
			if (mExistsSecondsRemain > 0) {
				mExistsSecondsRemain -= pSecondsElapsed;

				if (mExistsSecondsRemain <= 0 || mOwer.getCharacterState ().isDead ()) {
					onDeath (null);
					return;
				}

				int state = getCharacterState ().getCurrentState ();
				switch (state) {
				case 0:
					flyingAround (mOwer, pSecondsElapsed);
					break;
				case 1:
					// Falls back to the owner's anchor when there is no protected ally or the ally
					// is no longer ready.
					GameCharacterController anchorTarget = (mProtectedTarget != null && mProtectedTarget.isCharacterReady ()) ? mProtectedTarget : mOwer;
					Vector3 anchorPoint = getTargetAnchorPoint (anchorTarget);
					// Arrival is a value of 0.15 or less from moveToTarget; it then either
					// attaches to the ally (state 2) or settles into idle.
					if (moveToTarget (anchorPoint) <= 0.15f) {
						if (mProtectedTarget != null) {
							setToProtect ();
						} else {
							setToIdle ();
							playIdleAnimation ();
						}
					}
					break;
				case 2:
					if (mProtectedTarget != null && mProtectedTarget.isCharacterReady ()) {
						flyingAround (mProtectedTarget, pSecondsElapsed);
					} else {
						releaseProtectTarget ();
						moveToTarget (getTargetAnchorPoint (mOwer));
					}
					break;
				}
			}
		}

		private void onAnCharacterGetHit (GameCharacterGetHit pEvent) {
			GameCharacterController character = pEvent.character;
			// Eligible characters share this companion's type and are neither a companion, an
			// A1Rabbit, nor already guarded by a companion.
			if (getCharacterState ().isAlive () && character.getCharacterType () == this.getCharacterType () && !(character is A13TinkerBell) && !(character is A1Rabbit) && !character.hasTinkerBell ()) {
				// An existing ready ally is kept, so the first eligible hit wins until that ally
				// drops out.
				if (mProtectedTarget == null || !mProtectedTarget.isCharacterReady ()) {
					mProtectedTarget = character;

					// When the owner is hit while the companion is already hovering over it in
					// state 0, it attaches at once; any other ally is registered with true and
					// approached first.
					if (mProtectedTarget == mOwer && getCharacterState ().getCurrentState () == 0) {
						setToProtect ();
					} else {
						mProtectedTarget.setTinkerBell (this, true);

						moveToTarget (getTargetAnchorPoint (mProtectedTarget));
					}
				}
			}
		}

		/// <summary>
		/// getHit on this companion takes pDamage / 2, and the return value is pDamage minus that
		/// same half, so the two parts always add back up to pDamage.
		/// </summary>
		public BigNumberAlpha absorbDamage (GameCharacterController pKiller, BigNumberAlpha pDamage) {
			getHit (new AttackInfo () {
				killer = pKiller,
					damage = pDamage / 2
			});
			return pDamage - pDamage / 2;
		}

		private void flyingAround (GameCharacterController pCharacter, float pSecondsElapsed) {
			// The position is snapped to the anchor with no easing.
			this.transform.position = getTargetAnchorPoint (pCharacter);
			playIdleAnimation ();
		}

		private void releaseProtectTarget () {
			if (mProtectedTarget != null) {
				mProtectedTarget.releaseTinker ();
			}
			mProtectedTarget = null;
		}

		/// <summary>
		/// Requires mProtectedTarget to be non-null; it re-registers with false, unlike the true
		/// passed while approaching, and enters state 2.
		/// </summary>
		private void setToProtect () {
			mProtectedTarget.setTinkerBell (this, false);
			getCharacterState ().setCurrentState (2);
			playIdleAnimation ();
		}

		private void playIdleAnimation () {
			AnimationController AnimIdle = getAnimationController ();
			// The name check stops repeated calls from restarting the looping "skillIdle" every
			// frame.
			if (AnimIdle.getCurrentAnimationName () != "skillIdle") {
				AnimIdle.playAnimation ("skillIdle", true, 1, null);
			}
		}
	}
}
