/*
 * Base class for pooled visual effects. An effect is started with startFx at a fixed point, or
 * with startFxAtTargetPosition on a character, optionally following it each frame. It releases
 * itself with free, which hides it and returns it to the pool set by InGameFxManager. Sorting
 * orders are applied as offsets on top of the orders each renderer had when first sorted, so
 * layered prefabs keep their internal stacking.
 */
using ralderix;
using UnityEngine;
using System.Collections;

namespace BraleVex
{
	public class InGameFx : MonoBehaviour
	{
		/// <summary>
		/// Set by InGameFxManager when it creates the instance; freeNow returns the fx to it.
		/// </summary>
		public Pool<object> pool;

		public Renderer[] renderers;

		[System.NonSerialized]
		private InGameFxPosition fxPosition;

		private GameCharacterController mFollowTarget;

		private FxPosition mFollowDeviation;

		private int mZIndexDeviation;

		/// <summary>
		/// Authored sorting order of each renderer, captured once and kept in the same order as
		/// renderers.
		/// </summary>
		private int[] mBaseSortingOrder;

		private bool mInit;

		/// <summary>
		/// Runs once, on the first updateZOrder, so later calls offset from the original orders
		/// rather than from values already changed.
		/// </summary>
		private void init()
		{
			if (!mInit)
			{
				mInit = true;
				mBaseSortingOrder = new int[renderers.Length];
				for (int i = 0; i < mBaseSortingOrder.Length; ++i)
				{
					mBaseSortingOrder[i] = renderers[i].sortingOrder;
				}
			}
		}

		/// <summary>
		/// Free after duration
		/// </summary>
		/// <param name="pDuration">Duration.</param>
		private IEnumerator ieFree(float pDuration)
		{
			yield return new WaitForSeconds(pDuration);
			UIHelper.setVisible(this, false);
			freeNow();
		}

		/// <summary>
		/// Free-up the fx
		/// </summary>
		protected void free(float pDuration)
		{
			// A positive duration waits in a coroutine and hides the fx before releasing it; zero
			// or a negative value releases it at once.
			if (pDuration > 0)
			{
				StartCoroutine(ieFree(pDuration));
			}
			else
			{
				freeNow();
			}
		}

		private void freeNow()
		{
			UIHelper.setVisible(this, false);
			pool.free(this);
		}

		public void deactivate(float pDelay)
		{
			free(pDelay);
		}

		public virtual void deactivate()
		{
			deactivate(0f);
		}

		/// <summary>
		/// Each renderer gets pZIndex plus its base order; for example, base orders [0, 2] and
		/// pZIndex 50 give 50 and 52. With no renderers array, nothing changes.
		/// </summary>
		protected virtual void updateZOrder(int pZIndex)
		{
			if (renderers != null)
			{
				init();
				for (int i = 0; i < renderers.Length; ++i)
				{
					renderers[i].sortingOrder = pZIndex + mBaseSortingOrder[i];
				}
			}
		}

		/// <summary>
		/// One shared yield instruction, reused by every instance's follow loop.
		/// </summary>
		private static WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();

		/// <summary>
		/// Update frame
		/// </summary>
		/// <returns>The update.</returns>
		private IEnumerator ieUpdate()
		{
			while (mFollowTarget != null)
			{
				float lSecondsElapsed = GameProperties.getInstance().getGameTimeDelta();
				updateFxPosition(mFollowTarget, mFollowDeviation);
				updateZOrder(mFollowTarget.getCurrentZOrder() + mZIndexDeviation);
				yield return waitFrame;
			}
		}

		private void setFollowTarget(GameCharacterController pTarget, FxPosition pDeviation, int pZIndexDeviation)
		{
			this.mFollowTarget = pTarget;
			this.mFollowDeviation = pDeviation;
			this.mZIndexDeviation = pZIndexDeviation;
		}

        /// <summary>
        /// Start Fx at a position
        /// </summary>
        /// <param name="pPosition">Positon.</param>
        /// <param name="pZOrder">Z order.</param>
        /// <param name="pDuration">Duration.</param>
        public virtual void startFx(Vector3 pPosition, int pZOrder, float pDuration = 0.5f)
        {
            // Schedules the release first, so with the default the fx is released 0.5 seconds
            // after starting.
            deactivate(pDuration);

            this.transform.position = pPosition;
            updateZOrder(pZOrder + 1);
        }

        /// <summary>
        /// Start Fx at a target position
        /// </summary>
        /// <param name="pTarget">Target.</param>
        /// <param name="pZOrder">Z order.</param>
        /// <param name="pDuration">Duration.</param>
        /// <param name="pFollow">If <c>true</c> then follow.</param>
        /// <param name="pZindexDeviation">Z index deviation.</param>
        public virtual InGameFx startFxAtTargetPosition(GameCharacterController pTarget, int pZOrder, float pDuration = 0.5f, bool pFollow = false, int pZindexDeviation = 0)
        {
            // A negative duration schedules no release, so the caller must free the fx.
            if (pDuration >= 0)
            {
                deactivate(pDuration);
            }

            // The position table component is looked up once and then cached.
            if (fxPosition == null)
            {
                fxPosition = GetComponent<InGameFxPosition>();
            }
            // With no table or no matching entry, the fx sits on the target's position at unit
            // scale.
            FxPosition lPosition = fxPosition != null ? fxPosition.getPosition(pTarget) : null;
            if (lPosition != null)
            {
                updateFxPosition(pTarget, lPosition);
            }
            else
            {
                this.transform.position = pTarget.transform.position;
                this.transform.localScale = Vector3.one;
            }
            if (pFollow)
            {
                setFollowTarget(pTarget, lPosition, pZindexDeviation);
                StartCoroutine(ieUpdate());
            }

            updateZOrder(pZOrder);

            return this;
        }

        /// <summary>
        /// scaleFx is 1 when the target faces left and -1 when it faces right, and the offset x is
        /// mirrored to match. For example, offset (0.5, 2) on a right-facing target lands at target
        /// + (0.5, 2) with x scale -scale.x. On a left-facing target it lands at target + (-0.5, 2)
        /// with x scale scale.x.
        /// </summary>
        private void updateFxPosition(GameCharacterController pTarget, FxPosition fxInfo)
		{
			int scaleFx = pTarget.isFaceToLeft() ? 1 : -1;
			if (fxInfo != null)
			{
				Vector3 pos = fxInfo.position;
				this.transform.position = pTarget.transform.position + new Vector3(pos.x * -scaleFx, pos.y);
				this.transform.localScale = new Vector3(fxInfo.scale.x * scaleFx, fxInfo.scale.y, 1);
			}
			else
			{
				this.transform.position = pTarget.transform.position;
				this.transform.localScale = new Vector3(scaleFx, 1, 1);
			}
		}
	}
}
