/*
 * Flies a pooled projectile along a ballistic arc, x = x0 + vx·t and y = y0 + vy·t − g·t²/2,
 * clamped at the road height. The call order is: the pool obtains it (reset and activate), setters
 * such as setMaxTargetHit run, then release starts the flight. Every 0.01 s of game time it tests
 * the intended target, then the action's target list, and passes hits to the RangeBulletAction. It
 * returns to the pool after enough hits, or on ground contact either at once or after a one-second
 * delay.
 */
using UnityEngine;
using ralderix;
using System;
using System.Collections.Generic;

namespace BraleVex {
	public class ProjectileBulletController : MonoBehaviour, IPoolItem {
		private Vector3 mStartPosition;
		private Vector3 mVelocity;
		private float mGravity;
		private float mMoveTime;
		private bool mMoving;
		private float mRoadHitY;
		private float mSecondsElapsed;
		private Pool<ProjectileBulletController> mPool;
		private GameCharacterType mOwerType;
		/// <summary>
		/// Checked first in each collision step, before the action's full target list.
		/// </summary>
		private GameCharacterController mIntendTarget;
		/// <summary>
		/// -1 means no pending delayed free; a positive value counts game time down to freeBullet.
		/// </summary>
		private float mSecondsDelayToFree;
		private GameCharacterController mOwer;
		/// <summary>
		/// A band centered on the road height that follows only the bullet's x.
		/// </summary>
		private Rect mCollisionRect;
		private float mCollisionCheckSecondsElapsed;
		private int mCurrentZOrder;

		private float mDz;
		private float mTanAlpha;

		public Renderer[] mRenderers;

		/*SERIALIZED DATA*/
		public Rect collisionRect;
		public InGameFx hitFx;
		public InGameFx hitGroundFx;
		/*END*/

		private ProjectileSound mSoundPlayer;

		private bool mIgnoreLiveTarget;
		private RangeBulletInfo mBulletInfo;

		private RangeBulletAction mBulletAction;

		private int mTotalTargetHit;
		private int mMaxTargetHit;

		/// <summary>
		/// Characters already hit in this flight, so a piercing bullet never damages the same one
		/// twice.
		/// </summary>
		private List<GameCharacterController> mGetHitTargets;

		public ProjectileBulletController setPool (Pool<ProjectileBulletController> pPool) {
			mPool = pPool;
			return this;
		}

		public ProjectileBulletController setIgnoreLiveTarget (bool pIgnore) {
			mIgnoreLiveTarget = pIgnore;
			return this;
		}

		public ProjectileBulletController setMaxTargetHit (int pMax) {
			mMaxTargetHit = pMax;
			return this;
		}

		public GameCharacterController getIntendTarget () {
			return mIntendTarget;
		}

		public GameCharacterController getOwner () {
			return mOwer;
		}

		public int getTotalTargetHit () {
			return mTotalTargetHit;
		}

		void Start () {
			// Renderers assigned in the inspector are kept; otherwise they are gathered from this
			// object.
			if (mRenderers == null) {
				mRenderers = GetComponents<Renderer> ();
			}
			if (mSoundPlayer == null) {
				mSoundPlayer = GetComponent<ProjectileSound> ();
			}
		}

		void Update () {
			if (mMoving) {
				// During the delayed free the bullet stops flying and colliding, but stays visible
				// until the timer ends.
				if (mSecondsDelayToFree > 0) {
					mSecondsDelayToFree -= GameProperties.getInstance ().getGameTimeDelta ();
					if (mSecondsDelayToFree <= 0) {
						freeBullet ();
					}
				} else {
					mSecondsElapsed += GameProperties.getInstance ().getGameTimeDelta ();

					float posX = calcX (mStartPosition, mSecondsElapsed);
					float posY = calcY (mStartPosition, mSecondsElapsed);

					if (posY < mRoadHitY) {
						posY = mRoadHitY;
					}
					this.transform.position = new Vector3 (posX, posY, this.transform.position.z);
					updateRotation ();

					// The fixed-step accumulator keeps the remainder, but at most one check runs
					// per frame even after a long frame.
					mCollisionCheckSecondsElapsed += GameProperties.getInstance ().getGameTimeDelta ();
					float checkInterval = 0.01f;
					if (mCollisionCheckSecondsElapsed >= checkInterval) {
						mCollisionCheckSecondsElapsed -= checkInterval;
						updateCollisionRect ();
						GameCharacterController hitTarget = null;
						// With live targets ignored, only ground contact can end the flight.
						if (!mIgnoreLiveTarget) {
							if (mIntendTarget != null && mIntendTarget.canBeTarget (mOwer.getCharacterType ()) && checkCollisionWithTarget (mIntendTarget)) {
								hitTarget = mIntendTarget;
							} else {
								checkCollisionWithTarget (mBulletAction.getTargetList (mOwer), out hitTarget);
							}
						}
						if (hitTarget != null) {
							mBulletAction.hitTargetAction.Invoke (this, hitTarget);
							if (mGetHitTargets == null) {
								mGetHitTargets = new List<GameCharacterController> ();
							}
							mGetHitTargets.Add (hitTarget);
							mTotalTargetHit++;
							// With mMaxTargetHit 3 the bullet survives two hits and is freed on
							// the third.
							if (mTotalTargetHit >= mMaxTargetHit) {
								freeBullet ();
								return;
							}
						} else {
							if (isHitGround ()) {
								mBulletAction.hitGroundAction.Invoke (this);
								// With a ground effect prefab the bullet is freed at once;
								// otherwise it waits one second, and the < 0 test keeps an
								// existing countdown.
								if (showHitFx (mIntendTarget, true)) {
									freeBullet ();
								} else {
									if (mSecondsDelayToFree < 0) {
										mSecondsDelayToFree = 1;
									}
								}
							}
						}
					}
				}
			}
		}

		public void onItemObtain () {
			resetBullet ();
			this.gameObject.SetActive (true);
		}

		public void onItemFree () {
			resetBullet ();
			this.gameObject.SetActive (false);
		}

		public void setSortingOrder (int pValue) {
			mCurrentZOrder = pValue;
			if (mRenderers != null) {
				for (int i = 0; i < mRenderers.Length; i++) {
					mRenderers [i].sortingOrder = pValue;
				}
			}
		}

		/// <summary>
		/// Contact is never reported before moveTime and always reported one second after it; in
		/// between it is reported when the bullet rect's bottom reaches the collision band's
		/// center, which is mRoadHitY.
		/// </summary>
		private bool isHitGround () {
			if (mSecondsElapsed >= mMoveTime) {
				if (mSecondsElapsed >= mMoveTime + 1) {
					return true;
				}

				float posX = this.transform.position.x;
				float posY = this.transform.position.y;
				Rect rect = collisionRect;
				float angle = MathUtils.abs (this.transform.eulerAngles.z);
				// A z rotation between 90 and 270 degrees means the bullet faces left, so the
				// offset is mirrored: x 0.2 and width 0.5 cover posX-0.7 to posX-0.2 instead of
				// posX+0.2 to posX+0.7.
				bool flipped = angle > 90 && angle < 270;
				Rect bulletRect = new Rect (posX + (flipped ? -rect.x - rect.width : rect.x), posY + rect.y, rect.width, rect.height);

				return bulletRect.yMin <= mCollisionRect.center.y;
			}
			return false;
		}

		/// <summary>
		/// mMaxTargetHit and mTotalTargetHit are not reset here, so setMaxTargetHit must come after
		/// the pool's obtain and before this call.
		/// </summary>
		public void release (GameCharacterController pOwer, RangeBulletInfo pBulletInfo, GameCharacterController pIntendTarget, RangeBulletAction pAcion) {

			mOwer = pOwer;
			mOwerType = mOwer.getCharacterType ();
			mBulletInfo = pBulletInfo;

			mBulletAction = pAcion;

			mStartPosition = pBulletInfo.startPosition;
			mVelocity = pBulletInfo.velocity;
			mGravity = pBulletInfo.gravity;
			mMoveTime = pBulletInfo.moveTime;
			mRoadHitY = pBulletInfo.roadHitY;
			mIntendTarget = pIntendTarget;
			mDz = pBulletInfo.dz;
			mTanAlpha = pBulletInfo.tanA;
			this.transform.position = mStartPosition;
			mSecondsElapsed = 0;
			mCollisionCheckSecondsElapsed = 0;
			mMoving = true;
			updateRotation ();

			if (mMaxTargetHit <= 0) {
				mMaxTargetHit = 1;
			}
			if (mGetHitTargets != null) {
				mGetHitTargets.Clear ();
			}
			if (mSoundPlayer != null) {
				mSoundPlayer.PlayFlySFX ();
			}
		}

		/// <summary>
		/// Restores the defaults: one hit allowed, no pending free, live targets not ignored.
		/// </summary>
		private void resetBullet () {
			mMoving = false;
			mSecondsElapsed = 0;
			mIntendTarget = null;
			mSecondsDelayToFree = -1;
			mIgnoreLiveTarget = false;
			mMaxTargetHit = 1;
			mTotalTargetHit = 0;
			mCollisionCheckSecondsElapsed = 0;
			if (mGetHitTargets != null) {
				mGetHitTargets.Clear ();
			}
		}

		private bool checkCollisionWithTarget<T> (List<T> pTargets, out GameCharacterController pHitTarget) where T : GameCharacterController {
			// Iterates from the end of the list, so the last overlapping candidate is chosen.
			for (int i = pTargets.Count - 1; i >= 0; i--) {
				T opponent = pTargets [i];
				if (checkCollisionWithTarget (opponent)) {
					pHitTarget = opponent;
					return true;
				}
			}
			pHitTarget = null;
			return false;
		}

		private bool checkCollisionWithTarget (GameCharacterController pTarget) {
			if (mGetHitTargets == null || !mGetHitTargets.Contains (pTarget)) {
				if (pTarget.canBeTarget (mOwer.getCharacterType ())) {
					Rect targetCollisionRect = pTarget.getCollisionRect ();

					Rect touchRect = pTarget.getTouchRect ();

					// Needs overlapping rects and the target's touch rect top at or above the
					// bullet's current y.
					return targetCollisionRect.Overlaps (mCollisionRect) && touchRect.yMax >= this.transform.position.y;
				}
			}

			return false;
		}

		private void freeBullet () {
			resetBullet ();
			// The pool's free listener calls onItemFree, which resets again and deactivates the
			// object.
			mPool.free (this);
		}

		private void updateRotation () {
			// The angle follows the current velocity, (vx, vy − g·t); with v = (4,3), g = 10 and t
			// = 0.3 the vertical part is 0, at the top of the arc.
			float angle = MathUtils.atanDeg (mVelocity.y - mGravity * mSecondsElapsed, mVelocity.x);
			this.transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
		}

		public static Pool<ProjectileBulletController> createPool (ProjectileBulletController pPrefab, Transform pParent) {
			Action<Pool<ProjectileBulletController>, ProjectileBulletController> onObtain = delegate (Pool<ProjectileBulletController> pPool, ProjectileBulletController pBullet) {
				pBullet.onItemObtain ();
			};
			Action<Pool<ProjectileBulletController>, ProjectileBulletController> onFree = delegate (Pool<ProjectileBulletController> pPool, ProjectileBulletController pBullet) {
				pBullet.onItemFree ();
			};
			// New instances are named for the pool, parented under pParent and linked back through
			// setPool so freeBullet can return them.
			Pool<ProjectileBulletController> pool = Pool<ProjectileBulletController>.create (delegate (Pool<ProjectileBulletController> pPool) {
				return UIHelper.instantiate<ProjectileBulletController> (pPrefab, PoolsManager.formatName<ProjectileBulletController> (pPrefab, pPool), pParent).setPool (pPool);
			});
			pool.setOnObtainListener (onObtain).setOnFreeListener (onFree);
			return pool;
		}

		private float calcX (Vector3 pStartPosition, float dt) {
			return pStartPosition.x + mVelocity.x * dt;
		}

		private float calcY (Vector3 pStartPosition, float dt) {
			// Example: y0 = 1, vy = 3, g = 10 and t = 0.2 give 1 + 0.6 − 0.2 = 1.4.
			return pStartPosition.y + mVelocity.y * dt - mGravity * dt * dt * 0.5f;
		}

		/// <summary>
		/// Returns true whenever the matching prefab is assigned, even if no effect instance could
		/// be obtained; sounds play only in that case.
		/// </summary>
		public bool showHitFx (GameCharacterController pTarget, bool pGround) {
			InGameFx fxPrefab = pGround ? hitGroundFx : hitFx;

			if (fxPrefab != null) {
				InGameFx fx = InGameFxManager.getInstance ().obtainFx<InGameFx> (fxPrefab);
				if (fx != null) {
					Vector3 fxPosition = this.transform.position;
					if (pGround) {
						// Ground effects appear at the bottom center of the collision band; target
						// effects at the target's touch rect center, one order above the target.
						fxPosition = new Vector3 (mCollisionRect.center.x, mCollisionRect.yMin);
					} else {
						if (pTarget != null) {
							fxPosition = pTarget.getTouchRect ().center;
						}
					}
					fx.startFx (fxPosition, pTarget != null ? pTarget.getCurrentZOrder () + 1 : mCurrentZOrder);
				}
				if (mSoundPlayer != null) {
					if (pGround) {
						mSoundPlayer.PlayHitGroundSFX ();
					} else {
						mSoundPlayer.PlayHitSFX ();
					}
				}
				return true;
			}

			return false;
		}

		private void updateCollisionRect () {
			float posX = this.transform.position.x;

			Rect rect = collisionRect;
			float angle = MathUtils.abs (this.transform.eulerAngles.z);

			bool flipped = angle > 90 && angle < 270;

			// The band's vertical position ignores the bullet's y: with road y 2 and height 0.4 it
			// spans 1.8 to 2.2.
			float posY = mRoadHitY - rect.height * 0.5f;
			Rect newRect = new Rect (posX + (flipped ? -rect.x - rect.width : rect.x), posY, rect.width, rect.height);
			mCollisionRect = newRect;
		}
	}
}
