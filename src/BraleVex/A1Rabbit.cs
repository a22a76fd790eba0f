/*
 * Runs a decoy character that, instead of dying, turns invincible, runs left and returns itself to
 * its pool once it has fully left the camera view. distractTarget makes the nearest suitable
 * opponent treat it as a high-priority target.
 */
using System.Collections.Generic;
using UnityEngine;
using ralderix;

namespace BraleVex {
	public class A1Rabbit : GameCharacterController {
		private bool mRunAway;
		public override GameCharacterController setCharacterType (GameCharacterType pCharacterType) {
			GameCharacterController result = base.setCharacterType (pCharacterType);
			getAnimationController ().setAnimCfg (new AnimCfg ("idle", "idle", "idle", "getHit", "idle", "die", "idle", "Gpoint", "appear"));

			setInitDirection (1);
			return result;
		}

		protected override GameCharacterController resetCharacter () {
			mRunAway = false;
			return base.resetCharacter ();
		}

		/// <summary>
		/// Base onKilled is not called: the standing position moves 100 units left, the facing
		/// flips and movement resumes.
		/// </summary>
		protected override void onKilled (GameCharacterController pKiller) {
			mRunAway = true;
			setInvincible (true);

			setStandingPosition (getStandingPosition () - new Vector3 (100, 0, 0));
			setInitDirection (-1);
			continueMoving ();
		}

		/// <summary>
		/// A fleeing rabbit can never be targeted.
		/// </summary>
		public override bool canBeTarget (GameCharacterType pAttackerType) {
			return !mRunAway && base.canBeTarget (pAttackerType);
		}

		protected override void onManagedUpdate (float pSecondsElapsed) {
			if (mRunAway) {
				Camera camera = getGameManager ().cameraFollower.viewCamera;
				// Example: camera x 10 and view width 20 give a left edge of 0, so the rabbit is
				// freed once its visible rect ends at x 0 or less; base update is then skipped for
				// that frame.
				float leftEdge = camera.transform.position.x - UIHelper.getCameraSize (camera).x * 0.5f;
				if (getVisibleRect ().xMax <= leftEdge) {
					mRunAway = false;

					freeCharacter ();

					return;
				}
			}
			base.onManagedUpdate (pSecondsElapsed);
		}

		public override void onItemFree () {
			base.onItemFree ();
			setInvincible (false);
			// Leaves its own army's list when returned to the pool.
			getMySideArmy ().Remove (this);
		}

		public void distractTarget () {
			GameCharacterController target = null;
			float minDistance = float.MaxValue;

			List<GameCharacterController> opponents = getOpponentArmy ();
			var count = opponents.Count;
			for (int i = 0; i < count; i++) {
				GameCharacterController opponent = opponents [i];
				var currentEnemy = opponent.getAttackController ().getCurrentEnemy ();
				var distance = getDistanceToTarget (opponent);
				if (distance < minDistance) {
					// An opponent is skipped only when it is itself an A1Rabbit that already has
					// an enemy; any other opponent competes on distance alone.
					if (currentEnemy == null || !(opponent is A1Rabbit)) {
						minDistance = distance;
						target = opponent;
					} else {
						continue;
					}
				}
			}

			if (target != null) {
				target.getAttackController ().setHighPiorityTarget (this);
			}
		}
	}
}
